using System.Xml;
using System.IO;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.IntelliTheme
{
    /// <summary>
    /// Command used to change a document's theme.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class SetThemeCommand : DocCommand
    {
        /// <summary>
        /// Command key
        /// </summary>
        public const string Key = "IntelliTheme_SetTheme";

        private const string _PrevThemeKey = "PREV";
        private const string _NewThemeKey = "NEW";

        private Theme   _theme;
        private Theme   _prevTheme;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">The document to apply the command to and document owned by this command.</param>
        public SetThemeCommand(IContext document) : base(document)
        {
            // check for IThemed here so we can fail as early as possible

            if (!(document is IThemed))
                throw (TypeErrorException.Generate(document.GetType(), typeof(IThemed)));

            SupportUndo = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">The document to apply the command to and document owned by this command.</param>
        /// <param name="args">parameters to pass to the command.</param>
        public SetThemeCommand(IContext document, object[] args) : base(document, args)
        {
            // check for IThemed here so we can fail as early as possible

            if (!(document is IThemed))
                throw (TypeErrorException.Generate(document.GetType(), typeof(IThemed)));

            SupportUndo = true;
        }

        #region Properties

        /// <summary>
        /// Gets the succesful theme.
        /// </summary>
        public Theme Theme
        {
            get { return (_theme); }
        }

        /// <summary>
        /// Gets the previous successful theme.
        /// </summary>
        public Theme PreviousTheme
        {
            get { return (_prevTheme); }
        }
        
        #endregion

        #region methods

        /// <summary>
        /// Prepares the command.
        /// </summary>
        /// <param name="cancel">Indicates if this command should be cancelled.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            // A missing theme is not a reason to cancel. A null theme is applied as given.
            if (_theme == null)
                cancel = false;
        }
        
        /// <summary>
        /// Execute the command with the supplied theme.
        /// </summary>
        /// <param name="theme">The new theme for the document.</param>
        public void Execute(Theme theme)
        {
            _theme = theme;

            this.Execute();
        }

        public override void ExecutionBody()
        {
            IThemed iThemed = _document as IThemed;

            // The previous theme is captured at execution time so Undo restores what was actually
            // there.
            _prevTheme = iThemed.Theme;

            iThemed.Theme      = _theme;
        }

        /// <summary>
        /// Undo and Redo run a fresh copy with undo turned off, so restoring a theme does not push
        /// a new undo entry.
        /// </summary>
        public override void Undo()
        {
            SetThemeCommand copy = this.Clone() as SetThemeCommand;

            copy.SupportUndo = false;
            copy.Execute(this._prevTheme);
        }

        public override void Redo()
        {
            SetThemeCommand copy = this.Clone() as SetThemeCommand;

            copy.SupportUndo = false;
            copy.Execute(_theme);
        }

        private void SerializeTheme(GenericDictionary cmdata, Theme theme, string themeKey)
        {
            // A null theme writes no key. DeserializeTheme then returns null for that key, so null
            // round-trips.
            if (theme == null)
                return;

            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter xmlWrite = new XmlTextWriter(sw))
                {
                    theme.Serialize(xmlWrite);
                }

                // The XmlTextWriter is disposed first so its output is complete before the text is
                // read.
                sw.Flush();
                cmdata.Add(themeKey, sw.ToString());
            }
        }

        private Theme DeserializeTheme(GenericDictionary cmdata, string themeKey)
        {
            Theme theme = null;

            if (cmdata.ContainsKey(themeKey))
            {
                using (StringReader sr = new StringReader(cmdata[themeKey]))
                {
                    using (XmlTextReader xmlread = new XmlTextReader(sr))
                    {
                        // DTDs are ignored and no resolver is used, so stored theme text cannot
                        // pull in external content while being read.
                        xmlread.DtdProcessing = DtdProcessing.Ignore;
                        xmlread.XmlResolver = null;
                        theme = new Theme(_env, xmlread);
                    }
                }
            }

            return theme;
        }

        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            SerializeTheme(cmdata, _prevTheme, _PrevThemeKey);
            SerializeTheme(cmdata, _theme, _NewThemeKey);
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            _prevTheme = DeserializeTheme(cmdata, _PrevThemeKey);
            _theme = DeserializeTheme(cmdata, _NewThemeKey);
        }

        public override object Clone()
        {
            // The clone keeps the document and arguments but not _theme or _prevTheme. Undo and
            // Redo pass the theme explicitly for this reason.
            return new SetThemeCommand(_document, _args);
        }

        #endregion
    }

    /// <summary>
    /// Command used to retrieve a document's current theme.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class RefreshThemeCommand : DocCommand
    {
        /// <summary>
        /// Command key
        /// </summary>
        public const string Key = "IntelliTheme.RefreshTheme";

        private Theme _theme;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">The document to apply the command to and document owned by this command.</param>
        public RefreshThemeCommand(IContext document)
            : base(document)
        {
            // check for IThemed here so we can fail as early as possible

            if (!(document is IThemed))
                throw (TypeErrorException.Generate(document.GetType(), typeof(IThemed)));

            SupportUndo = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">The document to apply the command to and document owned by this command.</param>
        /// <param name="args">parameters to pass to the command.</param>
        public RefreshThemeCommand(IContext document, object[] args)
            : base(document, args)
        {
            // check for IThemed here so we can fail as early as possible

            if (!(document is IThemed))
                throw (TypeErrorException.Generate(document.GetType(), typeof(IThemed)));

            SupportUndo = false;
        }

        #region Properties

        /// <summary>
        /// The theme. 
        /// </summary>
        public Theme Theme
        {
            get { return (_theme); }
        }

        #endregion

        #region methods

        public override void ExecutionBody()
        {
            IThemed iThemed = _document as IThemed;

            _theme = iThemed.Theme;
        }

        public override object Clone()
        {
            // The clone drops any constructor arguments.
            return new RefreshThemeCommand(_document);
        }

        #endregion
    }
}
