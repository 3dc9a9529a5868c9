/*
 * Starts the Controller with the account name and password from the command line, then shows the
 * control panel with a tray icon whose double-click brings it back.
 */
namespace daldavel.GarraDor
{
	using daldavel.XMLRouteClient;
	using System.Windows.Forms;

	/// <summary>
	/// The start: GarraDor.exe &lt;account name&gt; &lt;password&gt;.
	/// </summary>
	class MainClass
	{
		private static PelnotroControlPanel panel = null;

		[System.STAThread]
		static void Main(string[] args)
		{
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(new CustomExceptionHandler().OnThreadException);
			try
			{
				// A missing argument also throws here, and the catch shows the usage text and
				// quits.
				Controller.getInstance().start(args[0], args[1]);
			}
			catch(System.Exception e)
			{
				MessageBox.Show("GarraDor could not start: " + e.Message + "\nUsage: GarraDor.exe <account name> <password>");
				return;
			}
			panel = new PelnotroControlPanel();
			// the way back to the panel after Hide
			NotifyIcon trayIcon = new NotifyIcon();
			trayIcon.Icon = panel.Icon;
			trayIcon.Text = "GarraDor";
			trayIcon.DoubleClick += new System.EventHandler(showPanel);
			trayIcon.Visible = true;
			panel.Show();
			// Runs the message loop without a main form, so hiding or closing the panel does not
			// end it.
			Application.Run();
			trayIcon.Visible = false;
		}

		private static void showPanel(object sender, System.EventArgs e)
		{
			panel.Show();
			panel.Activate();
		}
	}

}
