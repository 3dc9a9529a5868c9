/*
 * Runs a tabbed Windows Forms control panel for watched folders and per-folder read and write
 * rights, known users with trust and block flags plus a server search, chat, account balance, and
 * a live log. State lives in an object store reached through Utils.getObject and
 * Utils.writeObject: the keys "ALLDIRS" and "ALLUSERS" hold ID arrays, and each ID is in turn the
 * key of one descriptor. Each refresh method rebuilds a ListView from those arrays and clears the
 * matching selection field, and the check-box handlers act only while that field is non-null.
 * Network actions go through the Controller singleton. Two background threads started in the
 * constructor drain the log and chat queues and hand each message to the UI thread with Invoke.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
namespace daldavel.GarraDor {
	public class PelnotroControlPanel : System.Windows.Forms.Form {
		private System.Windows.Forms.TabControl tabControl;

		private System.Windows.Forms.TabPage foldersPage;
		private System.Windows.Forms.TabPage messagesPage;

		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button HideButton;
		private System.Windows.Forms.TabPage usersPage;
		private System.Windows.Forms.TabPage accountTab;

		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label IDLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ListView FoldersView;
		private System.Windows.Forms.Button AddFolderButton;
		private System.Windows.Forms.Button RemoveFolderButton;
		private System.Windows.Forms.CheckBox ReadBox;
		private System.Windows.Forms.CheckBox WriteBox;
		private System.Windows.Forms.Button MoreUsersButton;
		private System.Windows.Forms.ListView FolderUsersView;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ListView UsersView;
		private System.Windows.Forms.TextBox FindText;
		private System.Windows.Forms.Button FindUsersButton;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button RefreshUsersButton;
		private System.Windows.Forms.Button ForgetUserButton;
		private System.Windows.Forms.CheckBox BlacklistBox;
		private System.Windows.Forms.TabPage LogPage;
		private System.Windows.Forms.TextBox MessageText;

		/// <summary>
		/// ID of the row chosen in UsersView, or null when nothing is selected; the trust, block
		/// and forget handlers do nothing while it is null.
		/// </summary>
		private string selectedUserID = null;
		/// <summary>
		/// Object ID of the folder chosen in FoldersView, read from the row's hidden last subitem;
		/// refreshFolderList resets it to null.
		/// </summary>
		private string selectedFolderID = null;
		/// <summary>
		/// ID of the user chosen in FolderUsersView; it gates ReadBox and WriteBox the same way
		/// selectedUserID gates the user-page boxes.
		/// </summary>
		private string selectedUserIDForFolder = null;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button SendMessageButton;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.CheckBox trustBox;
		private System.Windows.Forms.Label SelectedUserLabel;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.Label FolderLabel;
		private System.Windows.Forms.Label FolderUserLabel;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		private System.Windows.Forms.ColumnHeader columnHeader15;
		private System.Windows.Forms.ListView LogListView;
		private System.Windows.Forms.ListView chatListView;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private System.Windows.Forms.ColumnHeader columnHeader16;

		/// <summary>
		/// Signature shared by updateLoggerView and updateChatView, so the pump threads can pass
		/// one dequeued message through Control.Invoke.
		/// </summary>
		private delegate void updateUI(Object o);

		private System.Threading.Thread loggerThread = null;
		private System.Threading.Thread chatThread = null;
		private System.Windows.Forms.ComboBox MessageToBox;
		/// <summary>
		/// Recipients offered in MessageToBox, kept in the same order as its items, so the combo's
		/// SelectedIndex picks the descriptor directly.
		/// </summary>
		System.Collections.ArrayList chatUsers = new ArrayList();
		private System.Windows.Forms.Label ChatTopLabel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label FreeMessagesLabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label PrepaidMessagesLabel;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.TabPage aboutPage;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.LinkLabel linkLabel3;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Label SearchStatusLabel;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Controls are built before either pump starts. Both threads are background threads, so
		/// they do not keep the process alive, and they wait for the window handle before calling
		/// Invoke.
		/// </summary>
		public PelnotroControlPanel() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			loggerThread = new System.Threading.Thread(new System.Threading.ThreadStart(runLogger));
			loggerThread.IsBackground = true;
			loggerThread.Start();

			chatThread = new System.Threading.Thread(new System.Threading.ThreadStart(runChatter));
			chatThread.IsBackground = true;
			chatThread.Start();
		}

		/// <summary>
		/// Overridden so that disposing the panel only hides it; the controls, fields and pump
		/// threads stay alive and the same instance can be shown again.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// do not dispose anything
			this.Hide();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PelnotroControlPanel));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.foldersPage = new System.Windows.Forms.TabPage();
			this.FolderLabel = new System.Windows.Forms.Label();
			this.MoreUsersButton = new System.Windows.Forms.Button();
			this.WriteBox = new System.Windows.Forms.CheckBox();
			this.ReadBox = new System.Windows.Forms.CheckBox();
			this.FolderUserLabel = new System.Windows.Forms.Label();
			this.FolderUsersView = new System.Windows.Forms.ListView();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.RemoveFolderButton = new System.Windows.Forms.Button();
			this.AddFolderButton = new System.Windows.Forms.Button();
			this.FoldersView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.label5 = new System.Windows.Forms.Label();
			this.messagesPage = new System.Windows.Forms.TabPage();
			this.MessageToBox = new System.Windows.Forms.ComboBox();
			this.chatListView = new System.Windows.Forms.ListView();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
			this.label11 = new System.Windows.Forms.Label();
			this.SendMessageButton = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.MessageText = new System.Windows.Forms.TextBox();
			this.ChatTopLabel = new System.Windows.Forms.Label();
			this.usersPage = new System.Windows.Forms.TabPage();
			this.SearchStatusLabel = new System.Windows.Forms.Label();
			this.SelectedUserLabel = new System.Windows.Forms.Label();
			this.trustBox = new System.Windows.Forms.CheckBox();
			this.BlacklistBox = new System.Windows.Forms.CheckBox();
			this.ForgetUserButton = new System.Windows.Forms.Button();
			this.RefreshUsersButton = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.FindUsersButton = new System.Windows.Forms.Button();
			this.FindText = new System.Windows.Forms.TextBox();
			this.UsersView = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.label7 = new System.Windows.Forms.Label();
			this.accountTab = new System.Windows.Forms.TabPage();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.PrepaidMessagesLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.FreeMessagesLabel = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.NameLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.IDLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.LogPage = new System.Windows.Forms.TabPage();
			this.LogListView = new System.Windows.Forms.ListView();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
			this.aboutPage = new System.Windows.Forms.TabPage();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.linkLabel3 = new System.Windows.Forms.LinkLabel();
			this.label12 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.HideButton = new System.Windows.Forms.Button();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.tabControl.SuspendLayout();
			this.foldersPage.SuspendLayout();
			this.messagesPage.SuspendLayout();
			this.usersPage.SuspendLayout();
			this.accountTab.SuspendLayout();
			this.LogPage.SuspendLayout();
			this.aboutPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.foldersPage,
																					 this.messagesPage,
																					 this.usersPage,
																					 this.accountTab,
																					 this.LogPage,
																					 this.aboutPage});
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(736, 400);
			this.tabControl.TabIndex = 0;
			this.tabControl.VisibleChanged += new System.EventHandler(this.tabControl_VisibleChanged);
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// foldersPage
			// 
			this.foldersPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.FolderLabel,
																					  this.MoreUsersButton,
																					  this.WriteBox,
																					  this.ReadBox,
																					  this.FolderUserLabel,
																					  this.FolderUsersView,
																					  this.RemoveFolderButton,
																					  this.AddFolderButton,
																					  this.FoldersView,
																					  this.label5});
			this.foldersPage.Location = new System.Drawing.Point(4, 25);
			this.foldersPage.Name = "foldersPage";
			this.foldersPage.Size = new System.Drawing.Size(728, 371);
			this.foldersPage.TabIndex = 0;
			this.foldersPage.Text = "Folders";
			this.foldersPage.Click += new System.EventHandler(this.foldersPage_Click);
			this.foldersPage.VisibleChanged += new System.EventHandler(this.foldersPage_VisibleChanged);
			// 
			// FolderLabel
			// 
			this.FolderLabel.Location = new System.Drawing.Point(8, 160);
			this.FolderLabel.Name = "FolderLabel";
			this.FolderLabel.Size = new System.Drawing.Size(344, 23);
			this.FolderLabel.TabIndex = 9;
			this.FolderLabel.Text = "label12";
			this.FolderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MoreUsersButton
			// 
			this.MoreUsersButton.Location = new System.Drawing.Point(576, 328);
			this.MoreUsersButton.Name = "MoreUsersButton";
			this.MoreUsersButton.Size = new System.Drawing.Size(128, 23);
			this.MoreUsersButton.TabIndex = 8;
			this.MoreUsersButton.Text = "More users...";
			this.MoreUsersButton.Click += new System.EventHandler(this.MoreUsersButton_Click);
			// 
			// WriteBox
			// 
			this.WriteBox.Location = new System.Drawing.Point(368, 328);
			this.WriteBox.Name = "WriteBox";
			this.WriteBox.Size = new System.Drawing.Size(192, 24);
			this.WriteBox.TabIndex = 7;
			this.WriteBox.Text = "can write to selected folder";
			this.WriteBox.CheckedChanged += new System.EventHandler(this.WriteBox_CheckedChanged);
			// 
			// ReadBox
			// 
			this.ReadBox.Location = new System.Drawing.Point(272, 328);
			this.ReadBox.Name = "ReadBox";
			this.ReadBox.Size = new System.Drawing.Size(80, 24);
			this.ReadBox.TabIndex = 6;
			this.ReadBox.Text = "can read ";
			this.ReadBox.CheckedChanged += new System.EventHandler(this.ReadBox_CheckedChanged);
			// 
			// FolderUserLabel
			// 
			this.FolderUserLabel.Location = new System.Drawing.Point(8, 328);
			this.FolderUserLabel.Name = "FolderUserLabel";
			this.FolderUserLabel.Size = new System.Drawing.Size(248, 23);
			this.FolderUserLabel.TabIndex = 5;
			this.FolderUserLabel.Text = "Selected user:";
			// 
			// FolderUsersView
			// 
			this.FolderUsersView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeader8,
																							   this.columnHeader9,
																							   this.columnHeader10,
																							   this.columnHeader11});
			this.FolderUsersView.FullRowSelect = true;
			this.FolderUsersView.GridLines = true;
			this.FolderUsersView.Location = new System.Drawing.Point(8, 200);
			this.FolderUsersView.Name = "FolderUsersView";
			this.FolderUsersView.Size = new System.Drawing.Size(712, 112);
			this.FolderUsersView.TabIndex = 4;
			this.FolderUsersView.View = System.Windows.Forms.View.Details;
			this.FolderUsersView.SelectedIndexChanged += new System.EventHandler(this.FolderUsersView_SelectedIndexChanged);
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "User ID";
			this.columnHeader8.Width = 183;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "User Name";
			this.columnHeader9.Width = 350;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Can read";
			this.columnHeader10.Width = 83;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Can write";
			this.columnHeader11.Width = 84;
			// 
			// RemoveFolderButton
			// 
			this.RemoveFolderButton.Location = new System.Drawing.Point(544, 160);
			this.RemoveFolderButton.Name = "RemoveFolderButton";
			this.RemoveFolderButton.Size = new System.Drawing.Size(160, 23);
			this.RemoveFolderButton.TabIndex = 3;
			this.RemoveFolderButton.Text = "Stop watching folder";
			this.RemoveFolderButton.Click += new System.EventHandler(this.RemoveFolderButton_Click);
			// 
			// AddFolderButton
			// 
			this.AddFolderButton.Location = new System.Drawing.Point(368, 160);
			this.AddFolderButton.Name = "AddFolderButton";
			this.AddFolderButton.Size = new System.Drawing.Size(152, 23);
			this.AddFolderButton.TabIndex = 2;
			this.AddFolderButton.Text = "Add folder to watch";
			this.AddFolderButton.Click += new System.EventHandler(this.AddFolderButton_Click);
			// 
			// FoldersView
			// 
			this.FoldersView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1,
																						  this.columnHeader2});
			this.FoldersView.FullRowSelect = true;
			this.FoldersView.GridLines = true;
			this.FoldersView.Location = new System.Drawing.Point(8, 48);
			this.FoldersView.MultiSelect = false;
			this.FoldersView.Name = "FoldersView";
			this.FoldersView.Size = new System.Drawing.Size(712, 104);
			this.FoldersView.TabIndex = 1;
			this.FoldersView.View = System.Windows.Forms.View.Details;
			this.FoldersView.SelectedIndexChanged += new System.EventHandler(this.FoldersView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Folder Name";
			this.columnHeader1.Width = 343;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Location";
			this.columnHeader2.Width = 377;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(536, 23);
			this.label5.TabIndex = 0;
			this.label5.Text = "Folders being watched by GarraDor:";
			// 
			// messagesPage
			// 
			this.messagesPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.MessageToBox,
																					   this.chatListView,
																					   this.label11,
																					   this.SendMessageButton,
																					   this.label10,
																					   this.MessageText,
																					   this.ChatTopLabel});
			this.messagesPage.Location = new System.Drawing.Point(4, 25);
			this.messagesPage.Name = "messagesPage";
			this.messagesPage.Size = new System.Drawing.Size(728, 371);
			this.messagesPage.TabIndex = 2;
			this.messagesPage.Text = "Secure chat";
			this.messagesPage.Click += new System.EventHandler(this.messagesPage_Click);
			this.messagesPage.VisibleChanged += new System.EventHandler(this.messagesPage_VisibleChanged);
			// 
			// MessageToBox
			// 
			this.MessageToBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MessageToBox.Location = new System.Drawing.Point(416, 336);
			this.MessageToBox.MaxLength = 60;
			this.MessageToBox.Name = "MessageToBox";
			this.MessageToBox.Size = new System.Drawing.Size(192, 24);
			this.MessageToBox.TabIndex = 8;
			// 
			// chatListView
			// 
			this.chatListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader14,
																						   this.columnHeader16});
			this.chatListView.Location = new System.Drawing.Point(8, 48);
			this.chatListView.Name = "chatListView";
			this.chatListView.Size = new System.Drawing.Size(712, 264);
			this.chatListView.TabIndex = 7;
			this.chatListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader14
			// 
			this.columnHeader14.Text = "From";
			this.columnHeader14.Width = 210;
			// 
			// columnHeader16
			// 
			this.columnHeader16.Text = "Message";
			this.columnHeader16.Width = 2800;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 336);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(64, 23);
			this.label11.TabIndex = 6;
			this.label11.Text = "Message:";
			// 
			// SendMessageButton
			// 
			this.SendMessageButton.Location = new System.Drawing.Point(648, 336);
			this.SendMessageButton.Name = "SendMessageButton";
			this.SendMessageButton.TabIndex = 5;
			this.SendMessageButton.Text = "Send!";
			this.SendMessageButton.Click += new System.EventHandler(this.SendMessageButton_Click);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(384, 336);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(32, 23);
			this.label10.TabIndex = 4;
			this.label10.Text = "to:";
			// 
			// MessageText
			// 
			this.MessageText.Location = new System.Drawing.Point(72, 336);
			this.MessageText.Name = "MessageText";
			this.MessageText.Size = new System.Drawing.Size(304, 22);
			this.MessageText.TabIndex = 2;
			this.MessageText.Text = "";
			// 
			// ChatTopLabel
			// 
			this.ChatTopLabel.Location = new System.Drawing.Point(16, 16);
			this.ChatTopLabel.Name = "ChatTopLabel";
			this.ChatTopLabel.Size = new System.Drawing.Size(376, 23);
			this.ChatTopLabel.TabIndex = 0;
			this.ChatTopLabel.Text = "Your messages:";
			// 
			// usersPage
			// 
			this.usersPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.SearchStatusLabel,
																					this.SelectedUserLabel,
																					this.trustBox,
																					this.BlacklistBox,
																					this.ForgetUserButton,
																					this.RefreshUsersButton,
																					this.label8,
																					this.FindUsersButton,
																					this.FindText,
																					this.UsersView,
																					this.label7});
			this.usersPage.Location = new System.Drawing.Point(4, 25);
			this.usersPage.Name = "usersPage";
			this.usersPage.Size = new System.Drawing.Size(728, 371);
			this.usersPage.TabIndex = 1;
			this.usersPage.Text = "Users";
			this.usersPage.VisibleChanged += new System.EventHandler(this.usersPage_VisibleChanged);
			// 
			// SearchStatusLabel
			// 
			this.SearchStatusLabel.Location = new System.Drawing.Point(16, 304);
			this.SearchStatusLabel.Name = "SearchStatusLabel";
			this.SearchStatusLabel.Size = new System.Drawing.Size(696, 23);
			this.SearchStatusLabel.TabIndex = 10;
			this.SearchStatusLabel.Text = "label14";
			// 
			// SelectedUserLabel
			// 
			this.SelectedUserLabel.Location = new System.Drawing.Point(200, 336);
			this.SelectedUserLabel.Name = "SelectedUserLabel";
			this.SelectedUserLabel.Size = new System.Drawing.Size(312, 24);
			this.SelectedUserLabel.TabIndex = 9;
			this.SelectedUserLabel.Text = "se";
			this.SelectedUserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trustBox
			// 
			this.trustBox.Location = new System.Drawing.Point(112, 336);
			this.trustBox.Name = "trustBox";
			this.trustBox.Size = new System.Drawing.Size(80, 24);
			this.trustBox.TabIndex = 8;
			this.trustBox.Text = "trust user";
			this.trustBox.CheckedChanged += new System.EventHandler(this.trustBox_CheckedChanged);
			// 
			// BlacklistBox
			// 
			this.BlacklistBox.Location = new System.Drawing.Point(16, 336);
			this.BlacklistBox.Name = "BlacklistBox";
			this.BlacklistBox.Size = new System.Drawing.Size(88, 24);
			this.BlacklistBox.TabIndex = 7;
			this.BlacklistBox.Text = "block user";
			this.BlacklistBox.CheckedChanged += new System.EventHandler(this.BlacklistBox_CheckedChanged);
			// 
			// ForgetUserButton
			// 
			this.ForgetUserButton.Location = new System.Drawing.Point(616, 336);
			this.ForgetUserButton.Name = "ForgetUserButton";
			this.ForgetUserButton.Size = new System.Drawing.Size(96, 23);
			this.ForgetUserButton.TabIndex = 6;
			this.ForgetUserButton.Text = "Forget user";
			this.ForgetUserButton.Click += new System.EventHandler(this.ForgetUserButton_Click);
			// 
			// RefreshUsersButton
			// 
			this.RefreshUsersButton.Location = new System.Drawing.Point(528, 336);
			this.RefreshUsersButton.Name = "RefreshUsersButton";
			this.RefreshUsersButton.TabIndex = 5;
			this.RefreshUsersButton.Text = "Refresh";
			this.RefreshUsersButton.Click += new System.EventHandler(this.RefreshUsersButton_Click);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(256, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(176, 23);
			this.label8.TabIndex = 4;
			this.label8.Text = "Full or partial name:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FindUsersButton
			// 
			this.FindUsersButton.Location = new System.Drawing.Point(648, 16);
			this.FindUsersButton.Name = "FindUsersButton";
			this.FindUsersButton.Size = new System.Drawing.Size(64, 23);
			this.FindUsersButton.TabIndex = 3;
			this.FindUsersButton.Text = "Find!";
			this.FindUsersButton.Click += new System.EventHandler(this.FindUsersButton_Click);
			// 
			// FindText
			// 
			this.FindText.Location = new System.Drawing.Point(440, 16);
			this.FindText.Name = "FindText";
			this.FindText.Size = new System.Drawing.Size(200, 22);
			this.FindText.TabIndex = 2;
			this.FindText.Text = "";
			// 
			// UsersView
			// 
			this.UsersView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader3,
																						this.columnHeader4,
																						this.columnHeader5,
																						this.columnHeader6,
																						this.columnHeader7});
			this.UsersView.FullRowSelect = true;
			this.UsersView.GridLines = true;
			this.UsersView.Location = new System.Drawing.Point(8, 56);
			this.UsersView.MultiSelect = false;
			this.UsersView.Name = "UsersView";
			this.UsersView.Size = new System.Drawing.Size(704, 240);
			this.UsersView.TabIndex = 1;
			this.UsersView.View = System.Windows.Forms.View.Details;
			this.UsersView.SelectedIndexChanged += new System.EventHandler(this.UsersView_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "User ID";
			this.columnHeader3.Width = 227;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "User Name";
			this.columnHeader4.Width = 254;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Trusted";
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Blocked";
			this.columnHeader6.Width = 74;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Can send to";
			this.columnHeader7.Width = 92;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 16);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(232, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "Pelnotro users:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// accountTab
			// 
			this.accountTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.checkBox1,
																					 this.linkLabel1,
																					 this.PrepaidMessagesLabel,
																					 this.label4,
																					 this.FreeMessagesLabel,
																					 this.label3,
																					 this.NameLabel,
																					 this.label2,
																					 this.IDLabel,
																					 this.label1});
			this.accountTab.Location = new System.Drawing.Point(4, 25);
			this.accountTab.Name = "accountTab";
			this.accountTab.Size = new System.Drawing.Size(728, 371);
			this.accountTab.TabIndex = 4;
			this.accountTab.Text = "Settings";
			this.accountTab.Click += new System.EventHandler(this.accountTab_Click);
			this.accountTab.VisibleChanged += new System.EventHandler(this.accountTab_VisibleChanged);
			this.accountTab.Enter += new System.EventHandler(this.accountTab_Enter);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(16, 192);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(496, 24);
			this.checkBox1.TabIndex = 18;
			this.checkBox1.Text = "remember password";
			this.checkBox1.Visible = false;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(8, 144);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(408, 23);
			this.linkLabel1.TabIndex = 17;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Visit www.vendor.example to purchase more messages ";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// PrepaidMessagesLabel
			// 
			this.PrepaidMessagesLabel.Location = new System.Drawing.Point(320, 112);
			this.PrepaidMessagesLabel.Name = "PrepaidMessagesLabel";
			this.PrepaidMessagesLabel.Size = new System.Drawing.Size(376, 23);
			this.PrepaidMessagesLabel.TabIndex = 16;
			this.PrepaidMessagesLabel.Text = "label6";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 112);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(264, 23);
			this.label4.TabIndex = 15;
			this.label4.Text = "Prepaid messages left:";
			// 
			// FreeMessagesLabel
			// 
			this.FreeMessagesLabel.Location = new System.Drawing.Point(320, 88);
			this.FreeMessagesLabel.Name = "FreeMessagesLabel";
			this.FreeMessagesLabel.Size = new System.Drawing.Size(376, 23);
			this.FreeMessagesLabel.TabIndex = 14;
			this.FreeMessagesLabel.Text = "label4";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(264, 23);
			this.label3.TabIndex = 13;
			this.label3.Text = "Free messages left this month:";
			this.label3.Click += new System.EventHandler(this.label3_Click);
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(312, 32);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(368, 23);
			this.NameLabel.TabIndex = 12;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(264, 23);
			this.label2.TabIndex = 11;
			this.label2.Text = "Account Name:";
			// 
			// IDLabel
			// 
			this.IDLabel.Location = new System.Drawing.Point(320, 8);
			this.IDLabel.Name = "IDLabel";
			this.IDLabel.Size = new System.Drawing.Size(368, 23);
			this.IDLabel.TabIndex = 10;
			this.IDLabel.Text = "label2";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 23);
			this.label1.TabIndex = 9;
			this.label1.Text = "Pelnotro Account ID:";
			// 
			// LogPage
			// 
			this.LogPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.LogListView});
			this.LogPage.Location = new System.Drawing.Point(4, 25);
			this.LogPage.Name = "LogPage";
			this.LogPage.Size = new System.Drawing.Size(728, 371);
			this.LogPage.TabIndex = 5;
			this.LogPage.Text = "Log";
			// 
			// LogListView
			// 
			this.LogListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader12,
																						  this.columnHeader13,
																						  this.columnHeader15});
			this.LogListView.GridLines = true;
			this.LogListView.Location = new System.Drawing.Point(8, 24);
			this.LogListView.Name = "LogListView";
			this.LogListView.Size = new System.Drawing.Size(704, 320);
			this.LogListView.TabIndex = 0;
			this.LogListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Timestamp";
			this.columnHeader12.Width = 200;
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = "Level";
			this.columnHeader13.Width = 83;
			// 
			// columnHeader15
			// 
			this.columnHeader15.Text = "Message";
			this.columnHeader15.Width = 1200;
			// 
			// aboutPage
			// 
			this.aboutPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label15,
																					this.label14,
																					this.label13,
																					this.linkLabel3,
																					this.label12,
																					this.label9,
																					this.label6});
			this.aboutPage.Location = new System.Drawing.Point(4, 25);
			this.aboutPage.Name = "aboutPage";
			this.aboutPage.Size = new System.Drawing.Size(728, 371);
			this.aboutPage.TabIndex = 6;
			this.aboutPage.Text = "About";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(16, 304);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(696, 23);
			this.label15.TabIndex = 6;
			this.label15.Text = "Using of the encryption might be illegal in certain countries, locales or special" +
				" situations.";
			this.label15.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(16, 280);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(696, 23);
			this.label14.TabIndex = 5;
			this.label14.Text = "This software utilizes encryption facilities provided by Windows and .NET framewo" +
				"rk. ";
			this.label14.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(20, 174);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(688, 23);
			this.label13.TabIndex = 4;
			this.label13.Text = "Copyright 2002,2003 daldavel.com LLC";
			this.label13.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// linkLabel3
			// 
			this.linkLabel3.Location = new System.Drawing.Point(8, 120);
			this.linkLabel3.Name = "linkLabel3";
			this.linkLabel3.Size = new System.Drawing.Size(712, 23);
			this.linkLabel3.TabIndex = 3;
			this.linkLabel3.TabStop = true;
			this.linkLabel3.Text = "www.vendor.example";
			this.linkLabel3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(16, 88);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(688, 23);
			this.label12.TabIndex = 2;
			this.label12.Text = "Version 1.2.3,   April 14th, 2003";
			this.label12.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(20, 56);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(688, 23);
			this.label9.TabIndex = 1;
			this.label9.Text = "developed and maintained by daldavel.com LLC";
			this.label9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(24, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(688, 23);
			this.label6.TabIndex = 0;
			this.label6.Text = "GarraDor - file synchronization and sharing over the Pelnotro Network";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// CloseButton
			// 
			this.CloseButton.Location = new System.Drawing.Point(608, 416);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(136, 23);
			this.CloseButton.TabIndex = 1;
			this.CloseButton.Text = "Close and exit";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// HideButton
			// 
			this.HideButton.Location = new System.Drawing.Point(480, 416);
			this.HideButton.Name = "HideButton";
			this.HideButton.Size = new System.Drawing.Size(112, 23);
			this.HideButton.TabIndex = 2;
			this.HideButton.Text = "Hide";
			this.HideButton.Click += new System.EventHandler(this.HideButton_Click);
			// 
			// linkLabel2
			// 
			this.linkLabel2.Location = new System.Drawing.Point(16, 424);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(360, 23);
			this.linkLabel2.TabIndex = 3;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Web site";
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// PelnotroControlPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(752, 448);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.linkLabel2,
																		  this.HideButton,
																		  this.CloseButton,
																		  this.tabControl});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PelnotroControlPanel";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "GarraDor Control Panel";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.PelnotroControlPanel_Load);
			this.tabControl.ResumeLayout(false);
			this.foldersPage.ResumeLayout(false);
			this.messagesPage.ResumeLayout(false);
			this.usersPage.ResumeLayout(false);
			this.accountTab.ResumeLayout(false);
			this.LogPage.ResumeLayout(false);
			this.aboutPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Hiding leaves both pump threads running, so log and chat rows keep accumulating while
		/// the window is out of sight.
		/// </summary>
		private void HideButton_Click(object sender, System.EventArgs e) {
			this.Hide();
		}

		/// <summary>
		/// Exiting goes through Utils.shutdown instead of closing this form.
		/// </summary>
		private void CloseButton_Click(object sender, System.EventArgs e) {
			Utils.shutdown();
		}

		private void foldersPage_Click(object sender, System.EventArgs e) {
		}

		private void PelnotroControlPanel_Load(object sender, System.EventArgs e) {
		}

		private void accountTab_Click(object sender, System.EventArgs e) {
		}

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e) {
		}

		private void accountTab_Enter(object sender, System.EventArgs e) {
		}

		private void tabControl_VisibleChanged(object sender, System.EventArgs e) {
		}


		/// <summary>
		/// VisibleChanged fires on both show and hide, so the list is reloaded from the store each
		/// time the page changes visibility.
		/// </summary>
		private void foldersPage_VisibleChanged(object sender, System.EventArgs e) {
			refreshFolderList();
		}

		/// <summary>
		/// Rebuilds FoldersView from the ID array under "ALLDIRS", storing an empty collection the
		/// first time. Each row gets name, location and object ID. The ID is a third subitem beyond
		/// the two columns, so Details view does not show it, but FoldersView_SelectedIndexChanged
		/// reads it back.
		/// </summary>
		private void refreshFolderList() {
			DirectoryCollectionType directories = (DirectoryCollectionType)Utils.getObject("ALLDIRS", typeof(DirectoryCollectionType));
			if (directories == null) {
				directories = new DirectoryCollectionType();
				Utils.writeObject("ALLDIRS", typeof(DirectoryCollectionType), directories);
			}

			FoldersView.Items.Clear();
			// A null ID array means no folders have been stored yet, so the view stays empty.
			if (directories.directoryID != null) {
				DirectoryDescriptorType directory = null;
				for(int index=0; index < directories.directoryID.Length; index++) {
					directory = (DirectoryDescriptorType) Utils.getObject(directories.directoryID[index], typeof(DirectoryDescriptorType));

					ListViewItem item = new ListViewItem(directory.folderName);
					item.SubItems.Add(directory.folderLocation);
					item.SubItems.Add(directory.objectID);
					FoldersView.Items.Add(item);
				}
			}

			// The old rows are gone, so the folder selection, the folder-user list and the rights
			// boxes are reset so that no handler acts on a stale ID.
			selectedFolderID = null;
			FolderLabel.Text = String.Empty;

			FolderUsersView.Items.Clear();
			ReadBox.Enabled = false;
			WriteBox.Enabled = false;
			selectedUserIDForFolder = null;
			FolderUserLabel.Text = String.Empty;

			this.Refresh();
		}

		/// <summary>
		/// Rebuilds UsersView from the ID array under "ALLUSERS", creating an empty collection on
		/// first use. It then disables the per-user controls and clears the selection, because the
		/// selected row no longer exists.
		/// </summary>
		private void refreshMasterUserList() {
			int userCount = 0;
			UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
			if (users == null) {
				users = new UserCollectionType();
				Utils.writeObject("ALLUSERS", typeof(UserCollectionType), users);
			}

			UsersView.Items.Clear();
			if (users.userID != null) {
				UserDescriptorType user = null;
				for(int index=0; index < users.userID.Length; index++) {
					user = (UserDescriptorType) Utils.getObject(users.userID[index], typeof(UserDescriptorType));					
					ListViewItem item = new ListViewItem(user.objectID);					
					listItemFromUser(item, user);

					UsersView.Items.Add(item);

					userCount ++;
				}
			}

			BlacklistBox.Enabled = false;
			trustBox.Enabled=false;
			ForgetUserButton.Enabled = false;
			selectedUserID = null;
			SelectedUserLabel.Text = String.Empty;


			// For example, three stored IDs give "3 users discovered".
			SearchStatusLabel.Text = userCount + " users discovered";
			

			this.Refresh();
		}


		/// <summary>
		/// Cancel leaves everything unchanged. Otherwise the chosen path is split, so that
		/// C:\Docs\Shared becomes folder name "Shared" under parent "C:\Docs", before it is handed
		/// to Controller.addDirectory.
		/// </summary>
		private void AddFolderButton_Click(object sender, System.EventArgs e) {
			FolderBrowser.FolderBrowser fb = new FolderBrowser.FolderBrowser();
			DialogResult result = fb.ShowDialog();
			if (result == DialogResult.Cancel) {
				return;
			}
			string folderPath = fb.DirectoryPath;
			// The parent is taken before folderPath is overwritten with its last segment; swapping
			// these two lines would lose the full path.
			string parentPath = System.IO.Path.GetDirectoryName(folderPath);
			folderPath = System.IO.Path.GetFileName(folderPath);

			Controller.getInstance().addDirectory(folderPath, parentPath);

			refreshFolderList();
		}

		/// <summary>
		/// Searches the server for users matching the text and merges each result into the local
		/// store. An empty box returns without any network call.
		/// </summary>
		private void FindUsersButton_Click(object sender, System.EventArgs e) {
			string search = FindText.Text;
			if ((search == null) || (search.Length == 0)) {
				return;
			}

			SearchStatusLabel.Text = "Searching...";
			// The search below runs synchronously on the UI thread, so the label is repainted now
			// or it would not show until the call returns.
			SearchStatusLabel.Refresh();

			daldavel.XMLRouteClient.SuperServerConnector ssconnector = new daldavel.XMLRouteClient.SuperServerConnector(true);

			daldavel.XMLRouteClient.User[] allUsers = ssconnector.findUsers(Controller.getInstance().getSessionID(), search);
			// A null result clears the search box and reports the term that found nothing; the
			// stored list is left untouched.
			if (allUsers == null) {
				FindText.Text = "";
				SearchStatusLabel.Text = "No users found for:"+search;
				return;
			}

			UserCollectionType ucon = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
			if (ucon == null) {
				ucon = new UserCollectionType();
				Utils.writeObject("ALLUSERS", typeof(UserCollectionType), ucon);
			}

			UserDescriptorType user = null;
			// A user already in the store keeps its trusted, blocked and key fields; a new one
			// starts untrusted, unblocked and without a key. In both cases the name is taken from
			// the server, and the ID array is written back after each user.
			for(int index=0; index < allUsers.Length; index++) {
				user = Utils.getUser(allUsers[index].getUserID());
				if (user == null) {
					user = new UserDescriptorType();
					user.blocked = false;
					user.trusted = false;
					user.publicKey = null;
					user.objectID = allUsers[index].getUserID();
				}
				user.userName = allUsers[index].getName();
				Utils.writeObject(user.objectID, typeof(UserDescriptorType), user);

				ucon.userID = Utils.addStringToArray(ucon.userID, user.objectID);
				Utils.writeObject("ALLUSERS", typeof(UserCollectionType), ucon);

				// Users with no stored public key are sent this account's card.
				if (user.publicKey == null) {
					// we have to send MyCard to this user
					Controller.getInstance().sendMyCard(user,false);
				}
			}
			

			refreshMasterUserList();
		}

		private void usersPage_VisibleChanged(object sender, System.EventArgs e) {
			refreshMasterUserList();
		}

		/// <summary>
		/// Shows the stored trusted and blocked flags for the chosen row and enables the per-user
		/// controls. The count is zero when a selection is cleared, which also raises this event.
		/// </summary>
		private void UsersView_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (UsersView.SelectedItems.Count == 0) {
				return;
			}
			ListViewItem item = UsersView.SelectedItems[0];
			if (item == null) {
				return;
			}

			// selectedUserID is cleared while the check boxes are assigned, so the CheckedChanged
			// handlers return early and showing the user sends and writes nothing.
			selectedUserID = item.Text;
			UserDescriptorType user = (UserDescriptorType) Utils.getObject(selectedUserID, typeof(UserDescriptorType));
			selectedUserID = null;
			trustBox.Enabled = true;
			trustBox.Checked = user.trusted;
			BlacklistBox.Enabled = true;
			BlacklistBox.Checked = user.blocked;
			selectedUserID = item.Text;
			ForgetUserButton.Enabled = true;
			SelectedUserLabel.Text = user.userName;
		}

		private void RefreshUsersButton_Click(object sender, System.EventArgs e) {
			refreshMasterUserList();
		}

		/// <summary>
		/// Stores the new block flag and redraws only the selected row. Unlike the trust box, it
		/// has no own-account check and sends nothing over the network.
		/// </summary>
		private void BlacklistBox_CheckedChanged(object sender, System.EventArgs e) {
			if (selectedUserID == null) {
				return;
			}

			UserDescriptorType user = (UserDescriptorType) Utils.getObject(selectedUserID, typeof(UserDescriptorType));
			user.blocked = BlacklistBox.Checked;
			Utils.writeObject(selectedUserID, typeof(UserDescriptorType), user);
			if (UsersView.SelectedItems.Count == 0) {
				return;
			}

			ListViewItem item = UsersView.SelectedItems[0];
			if (item == null) {
				return;
			}

			listItemFromUser(item, user);

			this.Refresh();
		}

		/// <summary>
		/// Rewrites a UsersView row in column order: ID, name, trusted, blocked, and whether a
		/// public key is stored. Each flag is shown as "True" or "False", green when true and red
		/// when false. The text is set again after Clear because the item's text is its first
		/// subitem.
		/// </summary>
		private void listItemFromUser(ListViewItem lvi, UserDescriptorType user) {
			bool b = false;
			Color color = Color.Black;

			lvi.SubItems.Clear();
			lvi.Text = user.objectID;
			lvi.SubItems.Add(user.userName);

			b = user.trusted;
			if (b) {
				color = Color.Green;
			} else {
				color = Color.Red;
			}
			lvi.SubItems.Add(b.ToString());
			lvi.SubItems[lvi.SubItems.Count-1].ForeColor = color;

			b = user.blocked;
			if (b) {
				color = Color.Green;
			} else {
				color = Color.Red;
			}
			lvi.SubItems.Add(b.ToString());
			lvi.SubItems[lvi.SubItems.Count-1].ForeColor = color;

			// The "Can send to" column is true exactly when a public key is stored for the user.
			b = (user.publicKey != null);
			if (b) {
				color = Color.Green;
			} else {
				color = Color.Red;
			}
			lvi.SubItems.Add(b.ToString());	
			lvi.SubItems[lvi.SubItems.Count-1].ForeColor = color;
		}

		/// <summary>
		/// Refuses changes to the account's own entry with a message box. Otherwise it stores the
		/// trust flag, redraws the row, and sends an update only when the user has just become
		/// trusted.
		/// </summary>
		private void trustBox_CheckedChanged(object sender, System.EventArgs e) {
			if (selectedUserID == null) {
				return;
			}

			UserDescriptorType user = (UserDescriptorType) Utils.getObject(selectedUserID, typeof(UserDescriptorType));

			// dont let the user trust themselves
			PelnotroAccountType me = Utils.getAccount();
			if (me.objectID.Equals(user.objectID)) {
				MessageBox.Show("Permission updates to your own account have no effect");
				return;
			}

			user.trusted = trustBox.Checked;
			Utils.writeObject(selectedUserID, typeof(UserDescriptorType), user);

			if (UsersView.SelectedItems.Count == 0) {
				return;
			}

			ListViewItem item = UsersView.SelectedItems[0];
			if (item == null) {
				return;
			}

			listItemFromUser(item, user);
			this.Refresh();

			if (user.trusted) {
				Controller.getInstance().sendUpdateMeMessage(user, null);
			}
		}

		/// <summary>
		/// Removes the ID from the "ALLUSERS" array and deletes the descriptor; the refresh then
		/// clears the selection and disables the per-user controls.
		/// </summary>
		private void ForgetUserButton_Click(object sender, System.EventArgs e) {
			if (selectedUserID == null) {
				return;
			}

			UserCollectionType allUsers = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
			allUsers.userID = Utils.removeStringFromArray(allUsers.userID, selectedUserID);
			Utils.writeObject("ALLUSERS", typeof(UserCollectionType), allUsers);
			Utils.deleteObject(selectedUserID);

			refreshMasterUserList();
		}


		/// <summary>
		/// The folder ID is the hidden last subitem that refreshFolderList appended to each row.
		/// </summary>
		private void FoldersView_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (FoldersView.SelectedItems.Count == 0) {
				return;
			}
			ListViewItem item = FoldersView.SelectedItems[0];
			if (item == null) {
				return;
			}
			selectedFolderID = item.SubItems[item.SubItems.Count-1].Text;

			refreshUsersForFolderList();
		}

		/// <summary>
		/// Does nothing until a folder row has been chosen; afterwards the full list is reloaded
		/// and the selection is cleared.
		/// </summary>
		private void RemoveFolderButton_Click(object sender, System.EventArgs e) {
			if (selectedFolderID == null) {
				return;
			}

			Controller.getInstance().removeDirectory(selectedFolderID);
			refreshFolderList();
		}

		/// <summary>
		/// Lists every known user against the selected folder. It shows whether the folder's
		/// readableByUserID and writableByUserID arrays contain that user's ID, as "True" or
		/// "False", then clears the folder-user selection.
		/// </summary>
		private void refreshUsersForFolderList() {
			if (selectedFolderID == null) {
				return;
			}

			DirectoryDescriptorType directory = (DirectoryDescriptorType) Utils.getObject(selectedFolderID, typeof(DirectoryDescriptorType));
			FolderLabel.Text = "Folder: "+directory.folderName;

			UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
			if (users == null) {
				users = new UserCollectionType();
				Utils.writeObject("ALLUSERS", typeof(UserCollectionType), users);
			}

			FolderUsersView.Items.Clear();
			if (users.userID != null) {
				UserDescriptorType user = null;
				for(int index=0; index < users.userID.Length; index++) {
					user = (UserDescriptorType) Utils.getObject(users.userID[index], typeof(UserDescriptorType));					
					ListViewItem item = new ListViewItem(user.objectID);
					item.SubItems.Add(user.userName);
					
					item.SubItems.Add(Utils.arrayContains(directory.readableByUserID, user.objectID).ToString());
					item.SubItems.Add(Utils.arrayContains(directory.writableByUserID, user.objectID).ToString());

					FolderUsersView.Items.Add(item);
				}
			}

			ReadBox.Enabled = false;
			WriteBox.Enabled = false;

			selectedUserIDForFolder = null;
			FolderUserLabel.Text = String.Empty;
			this.Refresh();
		}

		/// <summary>
		/// Returns before enabling the rights boxes when no folder is selected, so ReadBox and
		/// WriteBox can only be changed with both IDs set.
		/// </summary>
		private void FolderUsersView_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (FolderUsersView.SelectedItems.Count == 0) {
				return;
			}

			ListViewItem item = FolderUsersView.SelectedItems[0];
			if (item == null) {
				return;
			}

			selectedUserIDForFolder = item.Text;
			UserDescriptorType user = Utils.getUser(selectedUserIDForFolder);

			if (selectedFolderID == null) {
				return;
			}
			DirectoryDescriptorType directory = Utils.getDirectory(selectedFolderID);

			ReadBox.Enabled = true;
			WriteBox.Enabled = true;

			// Cleared while the boxes are set, so showing the rights does not change them.
			selectedUserIDForFolder = null;
			ReadBox.Checked = Utils.arrayContains(directory.readableByUserID,item.Text);
			WriteBox.Checked = Utils.arrayContains(directory.writableByUserID,item.Text);
			selectedUserIDForFolder = item.Text;

			FolderUserLabel.Text = "User: "+user.userName;
		}

		/// <summary>
		/// Refuses changes for the account's own entry. Granting read adds the ID and pushes the
		/// folder's files to that user; revoking only removes the ID. The directory is saved in
		/// both cases and the row is redrawn.
		/// </summary>
		private void ReadBox_CheckedChanged(object sender, System.EventArgs e) {
			if (selectedUserIDForFolder == null) {
				return;
			}

			UserDescriptorType user = Utils.getUser(selectedUserIDForFolder);

			// dont let the user trust themselves
			PelnotroAccountType me = Utils.getAccount();
			if (me.objectID.Equals(user.objectID)) {
				MessageBox.Show("Permission updates to your own account have no effect");
				return;
			}

			DirectoryDescriptorType directory = Utils.getDirectory(selectedFolderID);
			if (ReadBox.Checked) {
				directory.readableByUserID = Utils.addStringToArray(directory.readableByUserID, user.objectID);
				// since a user can now read an existing directory here, push
				// the directory out to the user
				Controller.getInstance().pushFilesToUser(user, directory);
			} else {
				directory.readableByUserID = Utils.removeStringFromArray(directory.readableByUserID, user.objectID);
			}
			Utils.writeDirectory(directory);

			if (FolderUsersView.SelectedItems.Count == 0) {
				return;
			}
			ListViewItem item = FolderUsersView.SelectedItems[0];
			if (item == null) {
				return;
			}
			// The four adds must follow the FolderUsersView column order: ID, name, can read, can
			// write.
			item.SubItems.Clear();
			item.Text = user.objectID;
			item.SubItems.Add(user.userName);	
				
			item.SubItems.Add(Utils.arrayContains(directory.readableByUserID,user.objectID).ToString());
			item.SubItems.Add(Utils.arrayContains(directory.writableByUserID,user.objectID).ToString());

			this.Refresh();
		}

		/// <summary>
		/// Granting write adds the ID and sends that user an update carrying this directory;
		/// revoking only removes the ID. In both cases the directory is saved and the row is
		/// redrawn.
		/// </summary>
		private void WriteBox_CheckedChanged(object sender, System.EventArgs e) {
			if (selectedUserIDForFolder == null) {
				return;
			}

			UserDescriptorType user = Utils.getUser(selectedUserIDForFolder);

			// dont let the user trust themselves
			PelnotroAccountType me = Utils.getAccount();
			if (me.objectID.Equals(user.objectID)) {
				MessageBox.Show("Permission updates to your own account have no effect");
				return;
			}

			DirectoryDescriptorType directory = Utils.getDirectory(selectedFolderID);
			if (WriteBox.Checked) {
				directory.writableByUserID = Utils.addStringToArray(directory.writableByUserID, user.objectID);

				Controller.getInstance().sendUpdateMeMessage(user, directory);

			} else {
				directory.writableByUserID = Utils.removeStringFromArray(directory.writableByUserID, user.objectID);
			}
			Utils.writeDirectory(directory);

			if (FolderUsersView.SelectedItems.Count == 0) {
				return;
			}
			ListViewItem item = FolderUsersView.SelectedItems[0];
			if (item == null) {
				return;
			}
			item.SubItems.Clear();
			item.Text = user.objectID;
			item.SubItems.Add(user.userName);	
				
			item.SubItems.Add(Utils.arrayContains(directory.readableByUserID,user.objectID).ToString());
			item.SubItems.Add(Utils.arrayContains(directory.writableByUserID,user.objectID).ToString());

			this.Refresh();
		}

		private void MoreUsersButton_Click(object sender, System.EventArgs e) {
			// Index 2 is usersPage, the third page added to tabControl.
			tabControl.SelectedIndex = 2;
		}

		/// <summary>
		/// Runs on the UI thread through Invoke and appends one row per message: timestamp, level
		/// text, message.
		/// </summary>
		private void updateLoggerView(Object o) {
			LogMessage m = (LogMessage) o;
			ListViewItem item = new ListViewItem(m.timestamp.ToString());
			item.SubItems.Add(Logger.getAsString(m.level));
			item.SubItems.Add(m.message);

			LogListView.Items.Add(item);
			LogListView.Refresh();
		}

		/// <summary>
		/// Runs on the UI thread through Invoke and appends the sender and text of one chat
		/// message.
		/// </summary>
		private void updateChatView(Object o) {
			ChatMessageType m = (ChatMessageType) o;
			ListViewItem item = new ListViewItem(m.from);
			item.SubItems.Add(m.message);

			chatListView.Items.Add(item);
			chatListView.Refresh();
		}

		private void runChatter() {
			// The delegate is created once and reused for every message this thread forwards.
			PelnotroControlPanel.updateUI chatDelegate = new PelnotroControlPanel.updateUI(updateChatView);

			Logger.getInstance().log(Logger.DEBUG, "chatter started");

			// Runs on a background thread and never returns. Each pass sleeps, then, once the
			// window handle that Invoke needs exists, empties the chat queue. An
			// InvalidOperationException is taken to mean the queue is empty, and the thread goes
			// back to sleeping.
			while (true) {
				Utils.sleep();
				if (!this.IsHandleCreated) {
					continue;
				}
				try {
					while(true) {
						ChatMessageType m = Controller.getInstance().dequeueChat();
						// Invoke blocks this thread until the UI thread has added the row, so rows
						// appear in dequeue order.
						this.Invoke(chatDelegate, new object[] {m});
					}
				} catch(System.InvalidOperationException){}
			}
		}
		/// <summary>
		/// Runs on a background thread and never returns. Once the window handle that Invoke needs
		/// exists, it moves log messages from the shared logger queue into the Log page.
		/// </summary>
		private void runLogger() {
			PelnotroControlPanel.updateUI loggerDelegate = new PelnotroControlPanel.updateUI(updateLoggerView);
			while (true) {
				Utils.sleep();
				if (!this.IsHandleCreated) {
					continue;
				}
				try {
					while(true) {
						// Queue.Dequeue throws InvalidOperationException on an empty queue, which
						// ends the inner loop until the next sleep.
						LogMessage m = (LogMessage) Logger.getInstance().getQueue().Dequeue();
						this.Invoke(loggerDelegate, new object[] {m});
					}
				} catch(System.InvalidOperationException){}
			}
		}

		/// <summary>
		/// Rebuilds the recipient list on each visibility change, keeping only users with a stored
		/// public key. For example, if only the first and third stored users have keys, combo items
		/// 0 and 1 map to chatUsers entries 0 and 1, which are those two users.
		/// </summary>
		private void messagesPage_VisibleChanged(object sender, System.EventArgs e) {
			PelnotroAccountType me = Utils.getAccount();
			ChatTopLabel.Text="You are: "+me.accountName;

			UserCollectionType users = (UserCollectionType)Utils.getObject("ALLUSERS", typeof(UserCollectionType));
			if (users == null) {
				users = new UserCollectionType();
				Utils.writeObject("ALLUSERS", typeof(UserCollectionType), users);
			}

			MessageToBox.Items.Clear();
			chatUsers.Clear();
			if (users.userID != null) {
				UserDescriptorType user = null;
				for(int index=0; index < users.userID.Length; index++) {
					user = Utils.getUser(users.userID[index]);

					if (user.publicKey != null) {
						MessageToBox.Items.Add(user.userName);
						chatUsers.Add(user);
					}
				}
				MessageToBox.Refresh();
			}
		}

		/// <summary>
		/// Needs both a chosen recipient and non-empty text. The combo index is used directly on
		/// chatUsers, which messagesPage_VisibleChanged keeps parallel to the combo items. The box
		/// is cleared once the text has been handed to Controller.
		/// </summary>
		private void SendMessageButton_Click(object sender, System.EventArgs e) {
			int selectedIndex = MessageToBox.SelectedIndex;
			if (selectedIndex == -1) {
				return;
			}
			if ((MessageText.Text == null) || (MessageText.Text.Length == 0)) {
				return;
			}

			UserDescriptorType user = (UserDescriptorType)chatUsers[selectedIndex];
			Controller.getInstance().sendChatMessage(user, MessageText.Text);
			MessageText.Text = "";
		}



		private void messagesPage_Click(object sender, System.EventArgs e) {
		}

		private void label3_Click(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Shows the stored account ID and name, then queries the server for the message balance on
		/// every visibility change. The first element fills the free-message label and the second
		/// fills the prepaid one.
		/// </summary>
		private void accountTab_VisibleChanged(object sender, System.EventArgs e) {
			PelnotroAccountType me = Utils.getAccount();
			IDLabel.Text = me.objectID;
			NameLabel.Text = me.accountName;



			daldavel.XMLRouteClient.SuperServerConnector ssconnector = new daldavel.XMLRouteClient.SuperServerConnector(true);

			System.Collections.ArrayList balance = ssconnector.getMessageBalance(Controller.getInstance().getSessionID());
			FreeMessagesLabel.Text = balance[0].ToString();
			PrepaidMessagesLabel.Text = balance[1].ToString();
		}

		/// <summary>
		/// Opens the purchase page in an external browser process.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			System.Diagnostics.Process.Start("IExplore", "http://www.vendor.example/index.jsp?incl=purchase.jsp");
		}

		/// <summary>
		/// Opens the same page as linkLabel3.
		/// </summary>
		private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			System.Diagnostics.Process.Start("IExplore", "http://www.vendor.example/index.jsp?incl=folders.html");
		}

		private void linkLabel3_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e){
			System.Diagnostics.Process.Start("IExplore", "http://www.vendor.example/index.jsp?incl=folders.html");
		}
	}
}
