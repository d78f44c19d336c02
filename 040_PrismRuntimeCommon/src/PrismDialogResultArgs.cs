using System;
using System.Windows.Forms;

namespace Prism.Runtime.Common
{
    public delegate void PrismDialogResultHandler(object sender, PrismDialogResultArgs e);

    /// <summary>How a Prism dialog or floating view closed, with the values it hands back.</summary>
    public class PrismDialogResultArgs : EventArgs
    {
        public PrismDialogResultArgs(DialogResult dialogResult, params object[] returnValues)
        {
            DialogResult = dialogResult;
            ReturnValues = returnValues;
        }

        public DialogResult DialogResult { get; set; }

        public object[] ReturnValues { get; set; }
    }

    /// <summary>Event data whose handlers may cancel the action.</summary>
    public class CancelableEventArgs : EventArgs
    {
        public CancelableEventArgs()
        {
        }

        public CancelableEventArgs(bool cancel)
        {
            Cancel = cancel;
        }

        public bool Cancel { get; set; }
    }
}
