/*
 * Catches unhandled UI-thread exceptions and shows the exception type and message in an
 * Abort/Retry/Ignore box, exiting the application only when Abort is chosen. If showing that box
 * throws, a fallback box is shown and the application exits anyway.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace daldavel.GarraDor {
class CustomExceptionHandler {

  public void OnThreadException(object sender, ThreadExceptionEventArgs t) {
    // Defaults to Cancel, so the fallback path never triggers the second exit below.
    DialogResult result = DialogResult.Cancel; 
    try {
      result = this.ShowThreadExceptionDialog(t.Exception); 
    }
    catch { 
      try { 
        MessageBox.Show ("Fatal Error", "Fatal Error", MessageBoxButtons.AbortRetryIgnore,
					MessageBoxIcon.Stop);
      } 
      finally { 
        Application.Exit(); 
      } 
    } 

    if (result == DialogResult.Abort) 
      Application.Exit(); 
  }

  private DialogResult ShowThreadExceptionDialog (Exception e) {
    string errorMsg = "An error occurred: \n" + e.GetType() +"\n";
    errorMsg = errorMsg + e.Message + "\n";
    return MessageBox.Show (errorMsg,
                    "Application Error", MessageBoxButtons.AbortRetryIgnore,
                    MessageBoxIcon.Stop);
  }

}
} //namespace
