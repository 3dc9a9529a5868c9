// Stand-in for the FolderBrowser library, which no registry serves: it hands on to the
// FolderBrowserDialog of Windows Forms.
using System.Windows.Forms;

namespace FolderBrowser {
	public class FolderBrowser {
		private FolderBrowserDialog dialog = new FolderBrowserDialog();

		public DialogResult ShowDialog() {
			return dialog.ShowDialog();
		}

		public string DirectoryPath {
			get { return dialog.SelectedPath; }
		}
	}
}
