using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using dotUnit.Framework;
using daldavel.XMLRouteClient;

namespace daldavel.GarraDor {
  /// <summary>
  /// The control panel, driven as a user drives it (under a display). Its pump threads empty
  /// the log and chat queues for good, so this suite runs after ControllerTest.
  /// </summary>
  public class PelnotroControlPanelTest : TestCase {

  	public PelnotroControlPanelTest(String name) : base(name) {}

  	protected override void SetUp() {
  		if (Controller.getInstance().getSessionID() == null) {
  			Controller.getInstance().start("tester", "secret");
  		}
  	}

  	/// <summary>
  	/// Chat and log entries that come before the panel has a window show once it has one.
  	/// </summary>
  	public void testEntriesBeforeWindow() {
  		Logger.getInstance().getQueue().Clear();
  		Controller.getInstance().sendChatMessage(ControllerTest.me(false), "before the window");
  		Assertion.AssertTrue(ControllerTest.waitForLog("received CHAT_MESSAGE"));
  		object[] logged = Logger.getInstance().getQueue().ToArray();
  		PelnotroControlPanel panel = new PelnotroControlPanel();
  		// each pump thread makes a pass while the panel has no window
  		Thread.Sleep(4000);
  		panel.Show();
  		ListView chat = (ListView)field(panel, "chatListView"), log = (ListView)field(panel, "LogListView");
  		for (int i = 0; i < 100 && (chat.Items.Count == 0 || log.Items.Count < logged.Length); i++) {
  			Application.DoEvents();
  			Thread.Sleep(100);
  		}
  		Assertion.AssertTrue(chat.Items.Count > 0 && chat.Items[0].SubItems[1].Text == "before the window");
  		Assertion.AssertTrue(log.Items.Count > 0 && log.Items[0].SubItems[2].Text == ((LogMessage)logged[0]).message);
  		panel.Hide();
  	}

  	/// <summary>
  	/// Selecting a folder user shows their rights and changes nothing; the read and write boxes
  	/// change them, with or without a selected row, until the folder list is rebuilt.
  	/// </summary>
  	public void testFolderRights() {
  		SuperServerConnector connector = new SuperServerConnector(true);
  		UserDescriptorType reader = new UserDescriptorType();
  		reader.objectID = connector.createAccount("reader", "secret");
  		reader.userName = "reader";
  		reader.publicKey = Utils.getAccount().publicKey;
  		Utils.writeUser(reader);
  		UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
  		if (users == null) {
  			users = new UserCollectionType();
  		}
  		users.userID = Utils.addStringToArray(users.userID, reader.objectID);
  		Utils.writeObject("ALLUSERS", typeof(UserCollectionType), users);
  		DirectoryDescriptorType dir = ControllerTest.watch("rights", ControllerTest.folder("rights"));
  		dir.readableByUserID = new string[] {reader.objectID};
  		dir.writableByUserID = dir.readableByUserID;
  		Utils.writeDirectory(dir);

  		PelnotroControlPanel panel = new PelnotroControlPanel();
  		panel.Show();
  		ListView folderUsers = (ListView)field(panel, "FolderUsersView");
  		CheckBox read = (CheckBox)field(panel, "ReadBox"), write = (CheckBox)field(panel, "WriteBox");
  		row((ListView)field(panel, "FoldersView"), dir.objectID).Selected = true;
  		string balance = balanceOf(connector);
  		row(folderUsers, reader.objectID).Selected = true;
  		Assertion.AssertTrue(read.Checked && write.Checked);
  		Assertion.AssertEquals(balance, balanceOf(connector));

  		row(folderUsers, reader.objectID).Selected = false;
  		read.Checked = false;
  		write.Checked = false;
  		dir = Utils.getDirectory(dir.objectID);
  		Assertion.AssertTrue(!Utils.arrayContains(dir.readableByUserID, reader.objectID));
  		Assertion.AssertTrue(!Utils.arrayContains(dir.writableByUserID, reader.objectID));

  		row(folderUsers, reader.objectID).Selected = true;
  		((Button)field(panel, "RemoveFolderButton")).PerformClick();
  		Assertion.AssertTrue(!read.Enabled && !write.Enabled);
  		panel.Hide();
  	}

  	private static object field(PelnotroControlPanel panel, string name) {
  		return typeof(PelnotroControlPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
  	}

  	/// <summary>
  	/// The row whose first or last column holds the id.
  	/// </summary>
  	private static ListViewItem row(ListView view, string id) {
  		foreach (ListViewItem item in view.Items) {
  			if (item.Text == id || item.SubItems[item.SubItems.Count - 1].Text == id) return item;
  		}
  		return null;
  	}

  	private static string balanceOf(SuperServerConnector connector) {
  		return connector.getMessageBalance(Controller.getInstance().getSessionID())[0].ToString();
  	}
  }
}
