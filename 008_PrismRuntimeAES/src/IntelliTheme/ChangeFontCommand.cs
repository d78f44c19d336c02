using System;
using System.Drawing;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// The base class for ChangeFont Commands. This class handles the font settings.
	/// </summary>
	[CommandSettingsAttribute( "ChangeFont", true, true )]
	public class ChangeFontCommand : CCCommand, IMainCommand
	{
		public const string Key =				"ChangeFont";
		protected const string _NewStyleKey =	"NST";
		protected const string _NewSizeKey =	"NSZ";
		protected const string _NewNameKey =	"NNM";
		protected const string _NewStateKey =	"NS";
		protected const string _PrevStateKey =	"PS";
		protected const string _PrevStyleKey =	"PST";
		protected const string _PrevSizeKey =	"PSZ";
		protected const string _PrevNameKey =	"PNM";
		protected const string _StringData =	"STR";

		/// <summary>
		/// Font you are changing from
		/// </summary>
		protected Font oOldFont;

		/// <summary>
		/// Font you are changing to
		/// </summary>
		protected Font oNewFont;
		#region Members
		/// <summary>
		/// State is used in special circumstances ex: Bold, Italic, and Underline
		/// </summary>
		protected bool oState;
		protected string oStringData = String.Empty;

        protected bool oOldState = true;

        #endregion

        /// <summary>
        /// Every font command supports undo and UI refresh by default.
        /// </summary>
        public ChangeFontCommand(IContext document) : base( document )
        {
			this.SupportUndo = true;
			this.SupportUI = true;
		}
		public ChangeFontCommand(IContext document, object[] args) : base( document, args )
		{
			this.SupportUndo = true;
			this.SupportUI = true;
		}

		protected virtual void SetPreviousFontData( Font font )
		{
			this.oOldFont = font;
		}

		/// <summary>
		/// Applies ModifyFont to the font captured before execution and writes the result, or the
		/// requested font when that result is null, into the contexted definition, then refreshes
		/// the theme's font commands so they show the new state. In this base class ModifyFont
		/// returns null.
		/// </summary>
		protected virtual void UpdateThemeInstance( ICommandsManagedThemed themed)
		{
			Font modified = this.ModifyFont(this.oOldFont);
			themed.ContextedFontDefinition.Font = modified != null ? modified : this.oNewFont;
			themed.Theme.UpdateContextedFontCommands();
		}

		/// <summary>
		/// Captures the contexted definition's current font before the body runs, so subclasses can
		/// derive their previous state from it. Nothing is captured when the document has no font
		/// definitions.
		/// </summary>
		protected override void BeforeExecution(ref bool cancel)
		{
			base.BeforeExecution( ref cancel );
			if(this.Document is ICommandsManagedThemed)
			{
				ICommandsManagedThemed themed = this.Document as ICommandsManagedThemed;
				if(themed.FontDefs != 0 && themed.ContextedFontDefinition != null)
					SetPreviousFontData(themed.ContextedFontDefinition.Font);
			}
		}

        /// <summary>
        /// The root command forwards the font to each related command that is registered, so those
        /// controls show the same font. Non-root commands override this and do not forward, which
        /// keeps this from recursing.
        /// </summary>
        public virtual void SetFont(Font font)
        {
            this.oNewFont = font;
            if (this.IsRootChangeFontCommand && this.oNewFont != null)
            {
                // Should set all the other font commands that have been executed to the oNewFont
                if (this.Document.ContextCommands.ContainsKey("ChangeFontName"))
                    (this.Document.ContextCommands["ChangeFontName"] as ChangeFontCommand).SetFont(this.oNewFont);
                if (this.Document.ContextCommands.ContainsKey("ChangeFontSize"))
                    (this.Document.ContextCommands["ChangeFontSize"] as ChangeFontCommand).SetFont(this.oNewFont);
                if (this.Document.ContextCommands.ContainsKey("ChangeFontToItalic"))
                    (this.Document.ContextCommands["ChangeFontToItalic"] as ChangeFontCommand).SetFont(this.oNewFont);
                if (this.Document.ContextCommands.ContainsKey("ChangeFontToBold"))
                    (this.Document.ContextCommands["ChangeFontToBold"] as ChangeFontCommand).SetFont(this.oNewFont);
                if (this.Document.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                    (this.Document.ContextCommands["ChangeFontToUnderline"] as ChangeFontCommand).SetFont(this.oNewFont);

                if (this.SupportUI)
                    this.RefreshUI();
            }
        }
        public virtual void SetState(bool state)
        {
            this.oOldState = this.oState;
            this.oState = state;
        }

        /// <summary>
        /// A non-root command first pushes its font to the root command, registered under Key, so
        /// the root shows it. Definitions with DefinitionKey -1 cannot be changed from here and
        /// throw.
        /// </summary>
        public override void ExecutionBody()
        {
            if (!this.IsRootChangeFontCommand && this.oNewFont != null)
                (this.Document.ContextCommands[Key] as ChangeFontCommand).SetFont(this.oNewFont);

            if (this.Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed themed = this.Document as ICommandsManagedThemed;
                if (themed.FontDefs != 0)
                {
                    ThemeFontDef currentFontDef = themed.ContextedFontDefinition;
                    if (currentFontDef != null)
                    {
                        if (currentFontDef.DefinitionKey == -1)
                        {
                            throw new NotImplementedException("Setting Custom definition from toolbar is currently not supported.");
                        }
                        UpdateThemeInstance(themed);
                        themed.CreateContextCommand("IntelliTheme.RefreshTheme").Execute();
                    }
                }
            }  
        }

        #region BaseOverrides
        #region Properties
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Enabling or disabling the root command applies the same value to every registered
            // related command.
            set
            {
                base.Enabled = value;
                if (this.IsRootChangeFontCommand)
                {
                    if (this.Document.ContextCommands.ContainsKey("ChangeFontName"))
                        (this.Document.ContextCommands["ChangeFontName"] as ChangeFontCommand).Enabled = value;
                    if (this.Document.ContextCommands.ContainsKey("ChangeFontSize"))
                        (this.Document.ContextCommands["ChangeFontSize"] as ChangeFontCommand).Enabled = value;
                    if (this.Document.ContextCommands.ContainsKey("ChangeFontToItalic"))
                        (this.Document.ContextCommands["ChangeFontToItalic"] as ChangeFontCommand).Enabled = value;
                    if (this.Document.ContextCommands.ContainsKey("ChangeFontToBold"))
                        (this.Document.ContextCommands["ChangeFontToBold"] as ChangeFontCommand).Enabled = value;
                    if (this.Document.ContextCommands.ContainsKey("ChangeFontToUnderline"))
                        (this.Document.ContextCommands["ChangeFontToUnderline"] as ChangeFontCommand).Enabled = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Overloads the Execute method in the base class.  This will set the oOldFont and the oNewFont and then execute the command.
        /// </summary>
        /// <param name="newFont"></param>
        public void Execute( Font newFont )
        {
            // The font set by the previous execution becomes the old font, so repeated calls
            // chain, for example A then B gives old A and new B. The new font is a copy made from
            // the argument.
            this.oOldFont = this.oNewFont;
            if ( newFont != null )
                this.oNewFont = new Font( newFont, newFont.Style );
            else
                this.oNewFont = null;
            base.Execute();
        }

        /// <summary>
        /// A state-only execution clears both fonts, so Undo and Redo fall back to the saved state
        /// instead of a font.
        /// </summary>
        public virtual void Execute( bool state )
        {
            this.oNewFont = null;
            this.oOldFont = null;
            this.oOldState = this.oState;
            this.oState = state;
            base.Execute();
        }
        #region Undo/Redo
        /// <summary>
        /// This method will execute the command as per usual but this time the fonts are passed in reverse as oNewFont to oOldFont.
        /// </summary>
        public override void Undo()
        {
            ChangeFontCommand command = this.Clone() as ChangeFontCommand;
            command.UndoRedoState = UndoRedoState.Undo;
            if ( this.oOldFont == null )
				command.SetState( this.oOldState );
            else
                command.SetFont( this.oOldFont );
            command.CustomContext = this.CustomContext;
            command.StringData = this.oStringData;
            command.SupportUndo = false;
            command.Execute();
        }

        /// <summary>
        /// This methiod will execute the command as per usual but this time the fonts are passed reversed agein from undo to oNewFont.
        /// </summary>
        public override void Redo()
        {
            ChangeFontCommand command = this.Clone() as ChangeFontCommand;
            command.UndoRedoState = UndoRedoState.Redo;
			if ( this.oNewFont == null )
				command.SetState( this.oState );
			else
				command.SetFont( this.oNewFont );
            command.CustomContext = this.CustomContext;
            command.StringData = this.oStringData;
            command.SupportUndo = false;
            command.Execute();
        }
        #endregion

        #endregion
        #region ICommandMethods
        #region Properties

        public string StringData
        {
            get
            {
                return this.oStringData;
            }
            set
            {
                this.oStringData = value;
            }
        }
        #endregion
        #endregion
        #region IMainCommands

        /// <summary>
        /// Whether this is the root ChangeFont command, which forwards its font and enabled state
        /// to the other ChangeFont commands such as Bold, Underline, and Italic.
        /// </summary>
        public virtual bool IsRootChangeFontCommand
        {
            get { return true; }
        }

        /// <summary>
        /// The font you are trying to set
        /// </summary>
        public Font NewFont
        {
            get { return this.oNewFont; }
        }

        public virtual Font PreviousFont
        {
            get { return this.oOldFont; }
            set { this.oOldFont = value; }
        }	
		#endregion
		/// <summary>
		/// When there is no font, only the state is stored under the new-state key, whatever keys
		/// are passed.
		/// </summary>
		private void SerializeFont(GenericDictionary cmdata, Font font, string nameKey, string sizeKey, string styleKey)
		{
			if (font != null)
			{
				cmdata.Add( nameKey, font.Name );
				cmdata.Add( sizeKey, font.Size.ToString());
				cmdata.Add( styleKey, ((int)font.Style).ToString());
			}
			else
			{
				cmdata.Add( _NewStateKey, this.oState.ToString());
			}
		}
		/// <summary>
		/// Returns null unless all three keys are present. Size and style are parsed with the
		/// current culture, the way ToString wrote them.
		/// </summary>
		private Font DeserializeFont(GenericDictionary cmdata, string nameKey, string sizeKey, string styleKey)
		{
			Font font = null;
			if (cmdata.ContainsKey( nameKey ) && cmdata.ContainsKey( sizeKey ) && cmdata.ContainsKey( styleKey ))
			{
				font = new Font( cmdata[nameKey],
								  float.Parse( cmdata[sizeKey] ),
								  (FontStyle)int.Parse( cmdata[styleKey] ));

			}
			return font;
		}
		private bool DeserializeState(GenericDictionary cmdata)
		{
			bool state = false;
			if( cmdata.ContainsKey( _NewStateKey ) )
			{
				state = bool.Parse( cmdata[ _NewStateKey]);
			}
			return state;
		}
		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			base.SerializeCommandData (cmdata);
		}
		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			base.DeserializeCommandData (cmdata);
		}

		/// <summary>
		/// The clone holds only the document. Undo and Redo copy the needed fields onto it
		/// themselves.
		/// </summary>
		public override object Clone( )
		{
			return new ChangeFontCommand( this._document );
		}

        /// <summary>
        /// The base command changes no font and returns null. Subclasses return the font with their
        /// change applied.
        /// </summary>
        virtual public Font ModifyFont(Font font)
        {
            return null;
        }

        virtual public Font ModifyAndSetAsNew(Font font)
        {
            this.oNewFont = this.ModifyFont(font);
            return this.oNewFont;
        }
    }
}
