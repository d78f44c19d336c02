using System.Drawing;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.InformationSharing.Documents;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus
{
    /// <summary>
    /// Contains static methods to aid in the construction of menus.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Determines whether a target environment instance is valid for use.
        /// </summary>
        public static bool IsValidEnvironment(Environment env)
        {
            // Each check runs only when the earlier ones passed, so the later member accesses on
            // env never see a null or closed environment.
            if (null == env) return false;
            if (env.Closed) return false;
            // An installed waiting handler makes the environment count as unusable, so menus built
            // on this check stay disabled while it is installed.
            if (env.WaitingHandler.Installed) return false;
            // Callers below cast this document to ContextDocument without a null check, so a
            // missing active document must fail here.
            if (null == env.IntelliContext.ActiveEnvDocument) return false;

            // ok
            return true;
        }

        /// <summary>
        /// Determines whether an environment instance and the active document within are valid for use.
        /// </summary>
        public static bool IsValidSheetInContext(Environment env)
        {
            // first, verify environment
            if (!IsValidPageInContext(env)) return false;

            // now we need to make sure that the active context belongs to a document
            // get active document (we know one's there, we just validated its availability)
            // verify that we have an active context document
            // verify that it's parented under a sheet document
            return ((ContextDocument)env.IntelliContext.ActiveEnvDocument).ContextDocuments[0] is SheetDocument;
        }

        /// <summary>
        /// Determines whether an environment instance and the active page within are valid for use.
        /// </summary>
        public static bool IsValidPageInContext(Environment env)
        {
            // first, verify environment
            if (!IsValidEnvironment(env)) return false;

            // now we need to make sure that the active context belongs to a document
            // get active document (we know one's there, we just validated its availability)
            // verify that we have exactly one active context document
            // verify that it's a page
            if (1 != ((ContextDocument)env.IntelliContext.ActiveEnvDocument).ContextDocuments.Count) return false;
            // Exactly one context document must exist before index 0 is read, so an empty list
            // returns false instead of throwing.
            return ((ContextDocument)env.IntelliContext.ActiveEnvDocument).ContextDocuments[0] is IIntelliPage;
        }

        /// <summary>
        /// Builds a flat menu header label; a null caption becomes an empty string because the same
        /// value is used for both name and text.
        /// </summary>
        public static LabelItem CreateLabelItem(string caption)
        {
            // if caption is null, set it to empty string
            if (null == caption) caption = string.Empty;

            // create label item based on caption
            return new LabelItem(caption, caption)
            {
                // make padded at top and bottom
                PaddingTop = 3,
                PaddingBottom = 3,
                PaddingRight = 16,

                // set background color
                BackColor = Color.FromArgb(227, 227, 232),

                // set foreground color
                ForeColor = Color.FromArgb(59, 60, 60),

                // set border color
                SingleLineColor = Color.FromArgb(219, 219, 227),

                // set border type
                BorderType = eBorderType.Etched,

                // set border sides
                BorderSide = eBorderSide.Bottom
            };
        }

        /// <summary>
        /// Same header label as CreateLabelItem with a tighter, left-indented layout and a
        /// blue-grey palette; a null caption is likewise treated as empty.
        /// </summary>
        public static LabelItem CreateLabelItemDnbStyle(string caption)
        {
            // if caption is null, set it to empty string
            if (null == caption) caption = string.Empty;

            // create label item based on caption
            return new LabelItem(caption, caption)
            {
                // make padded at top and bottom
                PaddingTop = 1,
                PaddingBottom = 1,
                PaddingRight = 0,
                PaddingLeft = 10,

                // set background color
                BackColor = Color.FromArgb(221, 231, 238),

                // set foreground color
                ForeColor = Color.FromArgb(0, 21, 110),

                // set border color
                SingleLineColor = Color.FromArgb(197, 197, 197),

                // set border type
                BorderType = eBorderType.Etched,

                // set border sides
                BorderSide = eBorderSide.Bottom
            };
        }
    }
}
