/*
 * Runs the Controller end to end against a route service and checks the results through the
 * logger, the chat queue, stored records and files on disk. SetUp starts the controller only while
 * it has no session, so every test in a run shares one session, one account and the stored records
 * the others left. Delivery is asynchronous, so the checks poll once a second up to a fixed number
 * of tries instead of asserting at once. me, folder, watch and waitForLog are internal and are
 * used by PelnotroControlPanelTest too.
 */
using System;
using System.IO;
using System.Threading;
using dotUnit.Framework;
using daldavel.XMLRouteClient;

namespace daldavel.GarraDor {
  /// <summary>
  /// What GarraDor does, through the Controller and its DirectoryThreads, against the route
  /// service. The tests send to their own account, which the service routes back to them.
  /// </summary>
  public class ControllerTest : TestCase {

  	public ControllerTest(String name) : base(name) {}

  	protected override void SetUp() {
  		// A second start would open another session and start another thread for every watched
  		// folder.
  		if (Controller.getInstance().getSessionID() == null) {
  			Controller.getInstance().start("tester", "secret");
  		}
  	}

  	public void testStart() {
  		PelnotroAccountType account = Utils.getAccount();
  		Crypto c = new Crypto();
  		string privateKey = c.decryptSym(account.privateKey, "secret");
  		Assertion.AssertEquals("tester", account.accountName);
  		Assertion.AssertEquals("keys", c.decryptAssym(c.encryptAssym("keys", account.publicKey), privateKey));
  		try {
  			// createSession refuses the wrong password before Controller changes any field, so the
  			// session from SetUp stays usable.
  			Controller.getInstance().start("tester", "wrong");
  			Assertion.AssertTrue(false);
  		}
  		catch (SecurityException) {}
  	}

  	public void testKeyExchange() {
  		PelnotroAccountType account = Utils.getAccount();
  		// The own record is reset to a null key and another name, so only the returning card can
  		// restore them.
  		UserDescriptorType user = me(false);
  		user.userName = "nobody";
  		user.publicKey = null;
  		Utils.writeUser(user);
  		Controller.getInstance().sendMyCard(user, false);
  		// the plain card stores the key, which the encrypted answer needs
  		Assertion.AssertTrue(waitForLog("received ENCRYPTED_USER_CARD from " + account.objectID));
  		user = Utils.getUser(account.objectID);
  		Assertion.AssertEquals(account.publicKey, user.publicKey);
  		Assertion.AssertEquals("tester", user.userName);
  		UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
  		Assertion.AssertTrue(Utils.arrayContains(users.userID, account.objectID));
  	}

  	public void testChat() {
  		Controller.getInstance().sendChatMessage(me(false), "hello there");
  		ChatMessageType chat = nextChat();
  		Assertion.AssertEquals("hello there", chat.message);
  		Assertion.AssertEquals("tester", chat.from);
  	}

  	public void testBlocking() {
  		// send does not check the blocked flag, so the chat goes out and is dropped on receipt,
  		// before decryption.
  		Controller.getInstance().sendChatMessage(me(true), "not for me");
  		Assertion.AssertTrue(waitForLog("dropped a message from blocked user"));
  		// Restores the unblocked record for later tests; the dequeue below must fail because
  		// nothing was queued.
  		me(false);
  		try {
  			Controller.getInstance().dequeueChat();
  			Assertion.AssertTrue(false);
  		}
  		catch (InvalidOperationException) {}
  	}

  	/// <summary>
  	/// A file written in a folder that the account may read reaches the folder of the same name
  	/// that it may write.
  	/// </summary>
  	public void testFileSync() {
  		// Both folders are named share because Controller hands a FILE_UPDATE to every watched
  		// folder of that name.
  		string from = folder("share"), to = folder("share");
  		DirectoryDescriptorType source = watch("share", from), target = watch("share", to);
  		source.readableByUserID = new string[] {me(false).objectID};
  		Utils.writeDirectory(source);
  		target.writableByUserID = source.readableByUserID;
  		Utils.writeDirectory(target);
  		File.WriteAllText(from + "/share/notes.txt", "a file longer than twenty bytes");
  		Assertion.AssertEquals("a file longer than twenty bytes", waitForFile(to + "/share/notes.txt"));
  		// Removing both stops their threads and drops them from ALLDIRS, so later starts don't
  		// watch the temporary folders.
  		Controller.getInstance().removeDirectory(source.objectID);
  		Controller.getInstance().removeDirectory(target.objectID);
  	}

  	/// <summary>
  	/// Update-me pushes the files of the folders that the asking user may read.
  	/// </summary>
  	public void testUpdateMe() {
  		string from = folder("docs"), to = folder("docs");
  		File.WriteAllText(from + "/docs/old.txt", "known before the reader");
  		DirectoryDescriptorType source = watch("docs", from), target = watch("docs", to);
  		// pushFilesToUser only sends ids listed in fileID whose descriptor is stored, so this
  		// waits up to 60 seconds for the first listed file to have one, reloading the descriptor
  		// each pass.
  		for (int i = 0; i < 60 && (source.fileID == null || Utils.getFile(source.fileID[0]) == null); i++) {
  			Thread.Sleep(1000);
  			source = Utils.getDirectory(source.objectID);
  		}
  		target.writableByUserID = new string[] {me(false).objectID};
  		Utils.writeDirectory(target);
  		source.readableByUserID = target.writableByUserID;
  		Utils.writeDirectory(source);
  		// With a null folder the asker gets files from every folder it may read: only source,
  		// since target's readable list is null.
  		Controller.getInstance().sendUpdateMeMessage(me(false), null);
  		Assertion.AssertEquals("known before the reader", waitForFile(to + "/docs/old.txt"));
  		Controller.getInstance().removeDirectory(source.objectID);
  		Controller.getInstance().removeDirectory(target.objectID);
  	}

  	/// <summary>
  	/// The thread writes only updates from a known writer whose file name stays inside the
  	/// folder; updates are handled in order, so once the last arrives the others were refused.
  	/// </summary>
  	public void testFileRefusals() {
  		// The descriptor is stored but not added to ALLDIRS, so Controller never routes updates to
  		// this thread; they reach it only through enqueue.
  		string location = folder("guarded");
  		DirectoryDescriptorType dir = new DirectoryDescriptorType();
  		dir.objectID = Guid.NewGuid().ToString();
  		dir.folderName = "guarded";
  		dir.folderLocation = location;
  		dir.writableByUserID = new string[] {me(false).objectID};
  		Utils.writeDirectory(dir);
  		UserDescriptorType stranger = new UserDescriptorType();
  		stranger.objectID = Guid.NewGuid().ToString();
  		stranger.userName = "stranger";
  		Utils.writeUser(stranger);
  		DirectoryThread dt = new DirectoryThread(dir.objectID, Controller.getInstance().getSessionID(), "secret");
  		dt.start();
  		dt.enqueue(update("stranger.txt", stranger.objectID));
  		dt.enqueue(update("..\\escaped.txt", dir.writableByUserID[0]));
  		dt.enqueue(update("last.txt", dir.writableByUserID[0]));
  		Assertion.AssertEquals("content", waitForFile(location + "/guarded/last.txt"));
  		dt.stop();
  		Assertion.AssertTrue(!File.Exists(location + "/guarded/stranger.txt"));
  		Assertion.AssertTrue(!File.Exists(location + "/escaped.txt"));
  	}

  	private static FileUpdateMessageType update(string fileName, string fromUserID) {
  		FileUpdateMessageType fum = new FileUpdateMessageType();
  		fum.fileName = fileName;
  		fum.folderName = "guarded";
  		fum.fileData = System.Text.Encoding.ASCII.GetBytes("content");
  		fum.fileVersion = "1";
  		fum.fromUserID = fromUserID;
  		return fum;
  	}

  	/// <summary>
  	/// Stores the own account as a user that messages can be sent to.
  	/// </summary>
  	internal static UserDescriptorType me(bool blocked) {
  		// Each call rewrites the own record, so the last call decides the blocked flag that
  		// messageReceived checks.
  		PelnotroAccountType account = Utils.getAccount();
  		UserDescriptorType user = new UserDescriptorType();
  		user.objectID = account.objectID;
  		user.userName = account.accountName;
  		user.publicKey = account.publicKey;
  		user.blocked = blocked;
  		Utils.writeUser(user);
  		return user;
  	}

  	internal static string folder(string name) {
  		// Returns the parent location; the named subfolder inside it is where files go, matching
  		// the location, folder name, file name paths Controller builds.
  		string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
  		Directory.CreateDirectory(location + "/" + name);
  		return location;
  	}

  	internal static DirectoryDescriptorType watch(string name, string location) {
  		Controller.getInstance().addDirectory(name, location);
  		DirectoryCollectionType dirs = (DirectoryCollectionType)Utils.getObject("ALLDIRS", typeof(DirectoryCollectionType));
  		// The new folder's id is the last in ALLDIRS because addDirectory appends it.
  		return Utils.getDirectory(dirs.directoryID[dirs.directoryID.Length - 1]);
  	}

  	internal static bool waitForLog(string text) {
  		for (int i = 0; i < 90; i++) {
  			// Each pass scans a snapshot of the whole log queue, so entries left by earlier tests
  			// match too.
  			foreach (LogMessage m in Logger.getInstance().getQueue().ToArray()) {
  				if (m.message.IndexOf(text) >= 0) return true;
  			}
  			Thread.Sleep(1000);
  		}
  		return false;
  	}

  	private static ChatMessageType nextChat() {
  		for (int i = 0; i < 60; i++) {
  			try {
  				return Controller.getInstance().dequeueChat();
  			}
  			catch (InvalidOperationException) {
  				Thread.Sleep(1000);
  			}
  		}
  		return Controller.getInstance().dequeueChat();
  	}

  	private static string waitForFile(string path) {
  		for (int i = 0; i < 90; i++) {
  			try {
  				if (File.Exists(path)) return File.ReadAllText(path);
  			}
  			catch (IOException) {}
  			Thread.Sleep(1000);
  		}
  		return null;
  	}
  }
}
