/*
 * Ties the stored account, the route server session, one DirectoryThread per watched folder and
 * the user messages together in one process-wide object. start must run first: it loads or creates
 * the account, opens a session, decrypts the private key, subscribes messageReceived to a
 * MessageReceiver and starts a thread for each stored folder id. Outgoing messages pass through
 * send, which serializes them into an envelope and encrypts every kind but the plain user card
 * with a per-message key wrapped by the recipient's public key. Incoming ones arrive in
 * messageReceived, which stores user cards, queues chats for dequeueChat, hands file updates to
 * matching folder threads and pushes files to readers who ask.
 */
namespace daldavel.GarraDor
{
	using System;
	using System.Collections;
	using System.Security.Cryptography;
	using daldavel.XMLRouteClient;

	/// <summary>
	/// Process-wide controller: the account and its keys, the session, one DirectoryThread per
	/// watched folder, and the messages sent to and received from other users.
	/// </summary>
	public class Controller
	{
		private static Controller instance = null;
		private static string syncRoot = "gsdgdg";

		private PelnotroAccountType me = null;
		/// <summary>
		/// All null until start succeeds; password is passed on to each DirectoryThread, and
		/// privateKey holds the decrypted key XML that unwraps incoming message keys.
		/// </summary>
		private string sessionID = null, password = null, privateKey = null;
		private MessageReceiver receiver = null;
		private Crypto crypto = new Crypto();
		/// <summary>
		/// Watched folder id to its DirectoryThread.
		/// </summary>
		private Hashtable threads = new Hashtable();
		/// <summary>
		/// Filled on the receiver's thread and emptied by dequeueChat, so each Enqueue and Dequeue
		/// goes through the synchronized wrapper.
		/// </summary>
		Queue chats = Queue.Synchronized(new Queue());

		private Controller()
		{
		}

		public static Controller getInstance()
		{
			lock(Controller.syncRoot)
			{
				if(Controller.instance == null)
				{
					Controller.instance = new Controller();
				}
				return Controller.instance;
			}
		}

		/// <summary>
		/// Makes the account and its keys on the first start, then opens a session (a wrong
		/// password is refused there) and starts receiving and watching the folders.
		/// </summary>
		public void start(string accountName, string password)
		{
			SuperServerConnector connector = new SuperServerConnector(true);
			// Once an account is stored it is used as is, so accountName only counts on the first
			// start.
			PelnotroAccountType account = Utils.getAccount();
			if(account == null)
			{
				account = new PelnotroAccountType();
				account.objectID = connector.createAccount(accountName, password);
				account.accountName = accountName;
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				account.publicKey = rsa.ToXmlString(false);
				account.privateKey = crypto.encryptSym(rsa.ToXmlString(true), password);
				Utils.writeAccount(account);
				Logger.getInstance().log(Logger.INFO, "account \"" + accountName + "\" created: " + account.objectID);
			}
			// A wrong password throws here, before any field is set, so a failed later start
			// leaves the running session and key in place.
			this.sessionID = connector.createSession(account.objectID, password);
			this.me = account;
			this.password = password;
			this.privateKey = crypto.decryptSym(account.privateKey, password);
			receiver = new MessageReceiver(sessionID, true);
			receiver.OnMessageReceived += new MessageReceiver.MessageHandler(messageReceived);
			foreach(string id in watchedFolders())
			{
				startDirectory(id);
			}
			Logger.getInstance().log(Logger.INFO, "started as \"" + account.accountName + "\"");
		}

		public string getSessionID()
		{
			return this.sessionID;
		}

		private string[] watchedFolders()
		{
			// A missing ALLDIRS record or list gives an empty array, so callers can loop without a
			// null check.
			DirectoryCollectionType dirs = (DirectoryCollectionType)Utils.getObject("ALLDIRS", typeof(DirectoryCollectionType));
			if(dirs == null || dirs.directoryID == null)
			{
				return new string[0];
			}
			return dirs.directoryID;
		}

		private void writeWatchedFolders(string[] ids)
		{
			DirectoryCollectionType dirs = new DirectoryCollectionType();
			dirs.directoryID = ids;
			Utils.writeObject("ALLDIRS", typeof(DirectoryCollectionType), dirs);
		}

		private void startDirectory(string id)
		{
			DirectoryThread dt = new DirectoryThread(id, sessionID, password);
			threads[id] = dt;
			dt.start();
		}

		public void addDirectory(string folderName, string folderLocation)
		{
			DirectoryDescriptorType dir = new DirectoryDescriptorType();
			// A fresh GUID is never in the list yet, so it is appended last, which
			// ControllerTest.watch relies on.
			dir.objectID = Guid.NewGuid().ToString();
			dir.folderName = folderName;
			dir.folderLocation = folderLocation;
			Utils.writeDirectory(dir);
			writeWatchedFolders(Utils.addStringToArray(watchedFolders(), dir.objectID));
			startDirectory(dir.objectID);
		}

		/// <summary>
		/// The descriptor stays, since the thread reads it once more before it ends.
		/// </summary>
		public void removeDirectory(string id)
		{
			// An id without a running thread is only dropped from the stored list; an unknown id
			// leaves the list as it was.
			DirectoryThread dt = (DirectoryThread)threads[id];
			if(dt != null)
			{
				dt.stop();
				threads.Remove(id);
			}
			writeWatchedFolders(Utils.removeStringFromArray(watchedFolders(), id));
		}

		/// <summary>
		/// Throws InvalidOperationException when no chat message waits.
		/// </summary>
		public ChatMessageType dequeueChat()
		{
			return (ChatMessageType)chats.Dequeue();
		}

		public void sendMyCard(UserDescriptorType user, bool encrypted)
		{
			UserCardType card = new UserCardType();
			// The receiver ignores this field and takes the sender's id from the routed message.
			card.userID = me.objectID;
			card.userName = me.accountName;
			card.publicKey = me.publicKey;
			send(user, encrypted ? MessageTypeEnumeration.ENCRYPTED_USER_CARD : MessageTypeEnumeration.USER_CARD, card);
		}

		public void sendChatMessage(UserDescriptorType user, string text)
		{
			ChatMessageType chat = new ChatMessageType();
			chat.message = text;
			chat.from = me.accountName;
			send(user, MessageTypeEnumeration.CHAT_MESSAGE, chat);
		}

		public void sendFileMessage(UserDescriptorType user, string folderName, FileDescriptorType fdt, byte[] bytes)
		{
			FileUpdateMessageType update = new FileUpdateMessageType();
			update.fileName = fdt.fileName;
			update.folderName = folderName;
			update.fileData = bytes;
			update.fileVersion = fdt.fileVersion;
			update.fromUserID = me.objectID;
			send(user, MessageTypeEnumeration.FILE_UPDATE, update);
		}

		/// <summary>
		/// Asks the user for the files of the directory's folder, or of every folder when it is
		/// null.
		/// </summary>
		public void sendUpdateMeMessage(UserDescriptorType user, DirectoryDescriptorType directory)
		{
			UpdateMeMessageType update = new UpdateMeMessageType();
			if(directory != null)
			{
				update.folderName = directory.folderName;
			}
			send(user, MessageTypeEnumeration.UPDATE_ME, update);
		}

		public void pushFilesToUser(UserDescriptorType user, DirectoryDescriptorType directory)
		{
			// A null file list sends nothing, and ids whose descriptor is no longer stored are
			// skipped.
			for(int i = 0; directory.fileID != null && i < directory.fileID.Length; i++)
			{
				FileDescriptorType fdt = Utils.getFile(directory.fileID[i]);
				if(fdt != null)
				{
					// A read failure ends the loop, so later files are not sent; when called from
					// messageReceived the error is caught and logged there.
					byte[] b = System.IO.File.ReadAllBytes(directory.folderLocation + '\\' + directory.folderName + '\\' + fdt.fileName);
					sendFileMessage(user, directory.folderName, fdt, b);
				}
			}
		}

		/// <summary>
		/// Everything but a plain USER_CARD is encrypted for the recipient with a fresh key, which
		/// travels encrypted with the recipient's public key.
		/// </summary>
		private void send(UserDescriptorType user, MessageTypeEnumeration kind, object message)
		{
			MessageEnvelopeType envelope = new MessageEnvelopeType();
			envelope.messageClassName = kind;
			envelope.messageBody = Utils.stringFromObject(message, message.GetType());
			if(kind != MessageTypeEnumeration.USER_CARD)
			{
				// Without the recipient's key the message is logged and dropped, with no exception
				// for the caller.
				if(user.publicKey == null)
				{
					Logger.getInstance().log(Logger.ERROR, kind + " not sent to " + user.userName + ": no public key yet");
					return;
				}
				// Each message gets a fresh key: 18 random bytes give a 24-character Base64 text,
				// which is used as the symmetric password.
				byte[] key = new byte[18];
				new RNGCryptoServiceProvider().GetBytes(key);
				string keyText = Convert.ToBase64String(key);
				envelope.messageBody = crypto.encryptSym(envelope.messageBody, keyText);
				envelope.eMessageQualifier = crypto.encryptAssym(keyText, user.publicKey);
			}
			new SuperServerConnector(true).sendMessage(sessionID, me.objectID, user.objectID,
				Utils.stringFromObject(envelope, typeof(MessageEnvelopeType)));
			Logger.getInstance().log(Logger.INFO, "sent " + kind + " to " + user.userName);
		}

		/// <summary>
		/// Runs on the receiver's thread. A failure is logged, so the message is still confirmed.
		/// </summary>
		private void messageReceived(Message m)
		{
			try
			{
				UserDescriptorType sender = Utils.getUser(m.getFromID());
				// A sender with no stored record counts as not blocked, which lets the first card
				// from a new user through.
				if(sender != null && sender.blocked)
				{
					Logger.getInstance().log(Logger.INFO, "dropped a message from blocked user " + sender.userName);
					return;
				}
				MessageEnvelopeType envelope = (MessageEnvelopeType)Utils.objectFromString(m.getMessageText(), typeof(MessageEnvelopeType));
				string body = envelope.messageBody;
				if(envelope.messageClassName != MessageTypeEnumeration.USER_CARD)
				{
					body = crypto.decryptSym(body, crypto.decryptAssym(envelope.eMessageQualifier, privateKey));
				}
				Logger.getInstance().log(Logger.INFO, "received " + envelope.messageClassName + " from " + m.getFromID());
				// A kind not handled below is still decrypted and logged, then ignored.
				switch(envelope.messageClassName)
				{
					case MessageTypeEnumeration.USER_CARD:
					case MessageTypeEnumeration.ENCRYPTED_USER_CARD:
						UserCardType card = (UserCardType)Utils.objectFromString(body, typeof(UserCardType));
						if(sender == null)
						{
							sender = new UserDescriptorType();
							sender.objectID = m.getFromID();
						}
						sender.userName = card.userName;
						sender.publicKey = card.publicKey;
						Utils.writeUser(sender);
						UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
						if(users == null)
						{
							users = new UserCollectionType();
						}
						// A null list yields a one-entry array and an id already there is not
						// added again, so repeated cards leave one entry.
						users.userID = Utils.addStringToArray(users.userID, sender.objectID);
						Utils.writeObject("ALLUSERS", typeof(UserCollectionType), users);
						// Only a plain card is answered, and the answer can be encrypted because
						// the key was just stored; the encrypted answer gets no reply, so A's
						// plain card to B ends with B's encrypted card to A.
						if(envelope.messageClassName == MessageTypeEnumeration.USER_CARD)
						{
							sendMyCard(sender, true);
						}
						break;
					case MessageTypeEnumeration.CHAT_MESSAGE:
						chats.Enqueue(Utils.objectFromString(body, typeof(ChatMessageType)));
						break;
					case MessageTypeEnumeration.FILE_UPDATE:
						FileUpdateMessageType update = (FileUpdateMessageType)Utils.objectFromString(body, typeof(FileUpdateMessageType));
						// Folders match by name only, so every running thread of a watched folder
						// with that name gets the update.
						foreach(string id in watchedFolders())
						{
							DirectoryThread dt = (DirectoryThread)threads[id];
							if(dt != null && update.folderName == Utils.getDirectory(id).folderName)
							{
								dt.enqueue(update);
							}
						}
						break;
					case MessageTypeEnumeration.UPDATE_ME:
						string folderName = ((UpdateMeMessageType)Utils.objectFromString(body, typeof(UpdateMeMessageType))).folderName;
						foreach(string id in watchedFolders())
						{
							DirectoryDescriptorType dir = Utils.getDirectory(id);
							// A null folderName matches every folder; the asker's routed id must
							// be in readableByUserID, and a null list matches no one.
							if((folderName == null || folderName == dir.folderName) && Utils.arrayContains(dir.readableByUserID, m.getFromID()))
							{
								pushFilesToUser(sender, dir);
							}
						}
						break;
				}
			}
			catch(Exception e)
			{
				Logger.getInstance().log(Logger.ERROR, "message from " + m.getFromID() + " not processed: " + e.Message);
			}
		}
	}
}
