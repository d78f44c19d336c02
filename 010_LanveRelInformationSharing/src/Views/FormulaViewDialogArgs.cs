/*
 * Extends the dialog result with four flags that report a formula edit's outcome: whether it is
 * new, its previous name, and whether the caption or expression changed. All are plain read/write
 * properties that callers set and read.
 */
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Views
{
    public class FormulaViewDialogArgs : PrismDialogResultArgs
    {
        /// <summary>
        /// Both change flags start false, no previous name is set, and IsNew defaults to true until
        /// a caller clears it.
        /// </summary>
        bool newCaption = false, newExpression = false;
        string oPreviousName = null;
        bool oIsNew = true;

        public FormulaViewDialogArgs(System.Windows.Forms.DialogResult dr) : base(dr) { }
        public FormulaViewDialogArgs(System.Windows.Forms.DialogResult dr, params object[] returnValues) : base(dr, returnValues) { }

        public string PreviousName
        {
            get { return oPreviousName; }
            set { oPreviousName = value; }
        }

        public bool IsNew
        {
            get { return oIsNew; }
            set { oIsNew = value; }
        }

        public bool NewCaption
        {
            get { return newCaption; }
            set { newCaption = value; }
        }

        public bool NewExpression
        {
            get { return newExpression; }
            set { newExpression = value; }
        }
    }
}
