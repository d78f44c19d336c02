/*
 * Turns a fixed group of formatting commands on or off for one document: font, font style and
 * color, the six text alignments, and the percentage, currency and comma number styles. The class
 * holds only a static helper. Each command is looked up by key and skipped when the document has
 * not registered it, so a document that holds only some of these commands is handled without
 * error.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents;
using System.Windows.Forms;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Commands
{
    public class CellStylesFormatter
    {
        /// <summary>
        /// Protected, so the class is used through its static method; only a subclass could create
        /// an instance.
        /// </summary>
        protected CellStylesFormatter()
        {
        }

        /// <summary>
        /// Gives every listed command the same flag: false greys out the whole group and true
        /// enables it again. Example: a document that registers only ChangeFont and SetCommaStyle
        /// gets just those two changed.
        /// </summary>
        public static void SetEnabledModeForNumericFormats(IContext document, bool flag)
        {
            // The ContainsKey check comes before each indexer read, so a key the document does not
            // hold is passed over rather than looked up.
            if(document.ContextCommands.ContainsKey("ChangeFont"))
                document.ContextCommands["ChangeFont"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontName"))
                document.ContextCommands["ChangeFontName"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontSize"))
                document.ContextCommands["ChangeFontSize"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontToBold"))
                document.ContextCommands["ChangeFontToBold"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontToItalic"))
                document.ContextCommands["ChangeFontToItalic"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                document.ContextCommands["ChangeFontToUnderline"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("ChangeFontColor"))
                document.ContextCommands["ChangeFontColor"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignLeft"))
                document.ContextCommands["TextAlignLeft"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignCenter"))
                document.ContextCommands["TextAlignCenter"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignRight"))
                document.ContextCommands["TextAlignRight"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignTop"))
                document.ContextCommands["TextAlignTop"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignMiddle"))
                document.ContextCommands["TextAlignMiddle"].Enabled = flag;

            if (document.ContextCommands.ContainsKey("TextAlignBottom"))
                document.ContextCommands["TextAlignBottom"].Enabled = flag;
            
            // The three number-style commands are switched together with the font and alignment
            // ones.
            if(document.ContextCommands.ContainsKey("SetPercentageStyle"))
                document.ContextCommands["SetPercentageStyle"].Enabled = flag;

            if(document.ContextCommands.ContainsKey("SetCurrencyStyle"))
                document.ContextCommands["SetCurrencyStyle"].Enabled = flag;

            if(document.ContextCommands.ContainsKey("SetCommaStyle"))
                document.ContextCommands["SetCommaStyle"].Enabled = flag;
        }
    }
}
