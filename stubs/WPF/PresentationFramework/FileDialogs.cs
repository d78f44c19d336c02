// Stand-in for WPF's file dialogs (PresentationFramework, Microsoft.Win32): CommonDialog, FileDialog
// and SaveFileDialog. No dialog is shown headless: a save dialog answers as a user pressing Save on
// the name it proposes, in the folder it opens in.
using System.IO;
using System.Windows;

namespace Microsoft.Win32
{
    public abstract class CommonDialog
    {
        public bool? ShowDialog()
        {
            return RunDialog();
        }

        public bool? ShowDialog(Window owner)
        {
            return RunDialog();
        }

        protected abstract bool RunDialog();
    }

    public abstract class FileDialog : CommonDialog
    {
        string _fileName = string.Empty;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value ?? string.Empty; }
        }

        public string Title { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultExt { get; set; }
        public bool AddExtension { get; set; } = true;
        public bool CheckPathExists { get; set; } = true;
        public bool RestoreDirectory { get; set; }
        public bool ValidateNames { get; set; } = true;
    }

    public sealed class SaveFileDialog : FileDialog
    {
        public bool OverwritePrompt { get; set; } = true;

        // The proposed name, in the folder the dialog opens in (the current folder when none is set).
        protected override bool RunDialog()
        {
            if (FileName.Length == 0)
                return false;
            FileName = Path.GetFullPath(Path.Combine(InitialDirectory ?? string.Empty, FileName));
            return true;
        }
    }
}
