/*
 * Shows a modal error message box with an OK button and hand icon.
 */
namespace RenneTia.Server
{
	public static class Views
	{
		public static void ShowError(string title, string message)
		{
			System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
		}
	}
}
