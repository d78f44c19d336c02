/*
 * Provides the application document that registers the IntelliTheme context commands on themed
 * objects. AttachCommands runs only for desktop hosts and adds four theme maintenance commands to
 * every themed object. It adds the color, border and font commands only for the capabilities an
 * ICommandsManagedThemed object reports.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Windows;



namespace Prism.Runtime.AES.IntelliTheme
{
    #region IntelliThemeDocument
    [ApplicationDocumentInit("IntelliThemeDocument", "AES.IntelliThemeDocument")]
    public class IntelliThemeDocument : ApplicationDocument
    {
        public const string Key = "AES.IntelliThemeDocument";
        public IntelliThemeDocument(ApplicationInstance app)
            : base(app)
        {
        }
        /// <summary>
        /// Gets instance object
        /// </summary>
        public static IntelliThemeDocument Instance
        {
            get { return ApplicationInstance.Instance.IntelliThemeDocument; }
        }

        /// <summary>
        /// Non-desktop hosts return before the null check, so a null argument throws only on
        /// desktop. The ChangeFontSizeCommand added here is the instance that
        /// ChangeFontSizeCommand.ExecutionFinished looks up by its key.
        /// </summary>
        internal static void AttachCommands(IThemed themed)
        {
            if (ApplicationInstance.Instance.ApplicationType != HostApplicationType.Desktop)
                return;

            if (themed == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("themed");


            themed.ContextCommands.Add(new SetThemeCommand((IContext)themed));
            themed.ContextCommands.Add(new RefreshThemeCommand((IContext)themed));
            themed.ContextCommands.Add(new ThemeOriginModifiedCommand((IContext)themed));
            themed.ContextCommands.Add(new UpdateThemeOriginCommand((IContext)themed));

            // Each capability flag adds its own group. For example, a document that supports
            // borders but not fonts gets ChangeBorderColorCommand and SetBorderCommand but no font
            // commands.
            if (themed is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = themed as ICommandsManagedThemed;

                if (c.SupportBodyColorChanges)
                    c.ContextCommands.Add(new ChangeBackColorCommand((IContext)c));

                if (c.SupportBorderChanges)
                {
                    c.ContextCommands.Add(new ChangeBorderColorCommand((IContext)c));
                    c.ContextCommands.Add(new SetBorderCommand((IContext)c));
                }

                if (c.SupportFontChanges)
                {
                    c.ContextCommands.Add(new ChangeFontCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontNameCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontSizeCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontColorCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontToBoldCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontToItalicCommand((IContext)c));
                    c.ContextCommands.Add(new ChangeFontToUnderlineCommand((IContext)c));

                }
            }
        }
    }
    #endregion
}
