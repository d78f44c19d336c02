/*
 * Bold, italic and underline commands that work under the root ChangeFont command. Each one
 * reports itself as non-root, so it takes font and enabled updates from the root's SetFont and
 * Enabled instead of passing them on. Its SetFont only turns the matching flag of the incoming
 * font into the checked State. Execute(bool) stores the toggle, BeforeExecution captures the
 * contexted font through SetPreviousFontData, and UpdateThemeInstance, called from ExecutionBody,
 * passes that captured font through ModifyFont. Undo and Redo run a fresh clone with the inverted
 * or the stored state, and the shared base class adds the state and string data to the serialized
 * command data.
 */
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// This is the class for ChangeFont Commands.
	/// </summary>
	[CommandSettingsAttribute("ChangeFontStyle", true, true)]
	public class ChangeFontStyleCommand : ChangeFontCommand, IStateCommand
	{
		/// <summary>
		/// Determines whether the state of the command is checked.
		/// </summary>
		protected bool oIsChecked;

        public ChangeFontStyleCommand(IContext document) : base( document )
        {
			this.SupportUI = true;
		}
		public ChangeFontStyleCommand(IContext document, object[] args) : base( document, args )
		{
			this.SupportUI = true;
		}

		/// <summary>
		/// Returning false makes ExecutionBody send a non-null oNewFont to the command registered
		/// under the root key, and keeps SetFont and Enabled from passing changes on to the other
		/// font commands.
		/// </summary>
		public override bool IsRootChangeFontCommand
		{
			get { return false; }
		}
		public bool IsChecked
		{
			get{ return this.oIsChecked; }
		}
		/// <summary>
		/// Both state hooks are empty here: UpdateState ignores its input and GetState returns null
		/// for every group index.
		/// </summary>
		public virtual void UpdateState(int groupIndex, object obj){}

		public virtual object GetState(int groupIndex){ return null;}
		public bool State
		{
			get
			{
				return this.oState;
			}
			// Keeps the checked flag and the command state equal, so IsChecked, which each
			// subclass's ModifyFont reads, matches the value the UI is refreshed with.
			set
			{
				this.oIsChecked = value;
				this.oState = value;
				if(this.SupportUI)
					RefreshUI();
			}
		}
		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			base.SerializeCommandData (cmdata);
			// Each key is added only when the base call has not already written it, so the same
			// key is not added twice.
			if( !cmdata.ContainsKey( _NewStateKey ) )
			{
				cmdata.Add( _NewStateKey, this.oState.ToString() );
			}
			if( !cmdata.ContainsKey( _StringData ) )
			{
				cmdata.Add( _StringData, this.oStringData);
			}
		}
		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			base.DeserializeCommandData (cmdata);
			// Each key is optional; when one is absent the field keeps its current value, which is
			// false for oState and an empty string for oStringData on a new command.
			if( cmdata.ContainsKey( _NewStateKey ) )
			{
				this.oState = bool.Parse( cmdata[ _NewStateKey]);
			}
			if( cmdata.ContainsKey( _StringData ) )
			{
				this.oStringData = cmdata[ _StringData ];
			}
		}
	}
	/// <summary>
	/// Toggles the Bold flag of the contexted theme font; the checked flag and oState always move
	/// together.
	/// </summary>
	[CommandSettingsAttribute("ChangeFontToBold", true, true)]
	public class ChangeFontToBoldCommand : ChangeFontStyleCommand {
		public const string Key = "ChangeFontToBold";

        public ChangeFontToBoldCommand(IContext document) : base(document)
        {
            this.oIsChecked = false;
        }
        public ChangeFontToBoldCommand(IContext document, object[] args) : base(document, args)
        {
            this.oIsChecked = false;
        }
        protected override void SetPreviousFontData(System.Drawing.Font font)
        {
            base.SetPreviousFontData(font);
            // Records whether the captured font was bold, so Undo and Redo have a previous state
            // that matches the font; BeforeExecution calls this only when a contexted definition
            // exists.
            this.oOldState = this.oOldFont.Bold;
        }
		/// <summary>
		/// Replaces the base behaviour: the font is not stored as oNewFont, and only its Bold flag
		/// becomes the checked state, e.g. a bold font checks the command and null unchecks it.
		/// </summary>
		public override void SetFont( System.Drawing.Font font )
		{
			if(font != null)
				this.State = font.Bold;
			else
				this.State = false;
		}
		public override void Execute( bool isBold )
        {
            // Both flags are set before base.Execute(), the parameterless overload, so the
            // inherited Execute(bool) that clears both fonts does not run and ModifyFont sees the
            // new checked value.
            this.oState = this.oIsChecked = isBold;
            base.Execute();
        }
		/// <summary>
		/// Only the setter is overridden, with an empty body, so assigning PreviousFont has no
		/// effect while reading it still returns the captured font.
		/// </summary>
		public override System.Drawing.Font PreviousFont
		{
			set{}
		}
        /// <summary>
        /// UpdateThemeInstance calls this on the font captured before execution and writes a
        /// non-null result into the contexted definition; the flag passed is the checked state set
        /// by Execute.
        /// </summary>
        override public System.Drawing.Font ModifyFont(System.Drawing.Font font)
        {
            return FontModifier.SetBold(font, this.IsChecked);
        }

		public override void Undo()
		{
			// Clone returns a bare command, so context and string data are copied here. Running it
			// with the inverse of this state undoes the toggle, e.g. a command that set bold to
			// true is undone by a clone executed with false, and the clone has SupportUndo turned
			// off.
			ChangeFontToBoldCommand command = this.Clone() as ChangeFontToBoldCommand;
			command.UndoRedoState = UndoRedoState.Undo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.SupportUndo = false;
			command.Execute( !this.oState );
		}

		public override void Redo()
		{
			ChangeFontToBoldCommand command = this.Clone() as ChangeFontToBoldCommand;
			command.UndoRedoState = UndoRedoState.Redo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.SupportUndo = false;
			// Redo reapplies the stored state on a fresh clone instead of inverting it.
			command.Execute( this.oState );
		}
		public bool IsBold
		{
			get{ return this.oIsChecked; }
		}
		public override object Clone()
		{
			return new ChangeFontToBoldCommand( this._document );
		}
	}

	[CommandSettingsAttribute("ChangeFontToItalic", true, true)]
	public class ChangeFontToItalicCommand : ChangeFontStyleCommand 
	{

		public const string Key = "ChangeFontToItalic";

        public ChangeFontToItalicCommand(IContext document) : base(document)
        {
			this.oIsChecked = false;
		}
		public ChangeFontToItalicCommand(IContext document, object[] args) : base(document, args)
		{
			this.oIsChecked = false;
		}
		protected override void SetPreviousFontData(System.Drawing.Font font)
		{
			base.SetPreviousFontData (font);
			// Same capture as for bold, using the Italic flag of the captured font.
			this.oOldState = this.oOldFont.Italic;
		}
		public override void SetFont( System.Drawing.Font font )
		{
			if(font != null)
				this.State = font.Italic;
			else
				this.State = false;
		}
		public override void Execute( bool isItalic )
        {
            this.oState = this.oIsChecked = isItalic;
            base.Execute();
        }
		public override System.Drawing.Font PreviousFont
		{
			set{}
		}
		override public System.Drawing.Font ModifyFont(System.Drawing.Font font)
		{
			return FontModifier.SetItalic(font, this.IsChecked);
		}

		public override void Undo()
		{
			ChangeFontToItalicCommand command = this.Clone() as ChangeFontToItalicCommand;
			command.UndoRedoState = UndoRedoState.Undo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.SupportUndo = false;
			command.Execute( !this.oState );
		}

		public override void Redo()
		{
			ChangeFontToItalicCommand command = this.Clone() as ChangeFontToItalicCommand;
			command.UndoRedoState = UndoRedoState.Redo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.oIsChecked = !this.oIsChecked;
			command.SupportUndo = false;
			command.Execute( this.oState );
		}
		public bool IsItalic
		{
			get{ return this.oIsChecked; }
		}
		public override object Clone()
		{
			return new ChangeFontToItalicCommand( this._document );
		}
    }
    [CommandSettingsAttribute("ChangeFontToUnderline", true, true)]
    public class ChangeFontToUnderlineCommand : ChangeFontStyleCommand
    {
        public const string Key = "ChangeFontToUnderline";

        public ChangeFontToUnderlineCommand(IContext document)
            : base(document)
        {
            this.oIsChecked = false;
        }
        public ChangeFontToUnderlineCommand(IContext document, object[] args)
            : base(document, args)
        {
            this.oIsChecked = false;
        }
        protected override void SetPreviousFontData(System.Drawing.Font font)
        {
            base.SetPreviousFontData(font);
            // Same capture as for bold, using the Underline flag of the captured font.
            this.oOldState = this.oOldFont.Underline;
        }
        public override void Execute(bool isUnderline)
        {
            this.oState = this.oIsChecked = isUnderline;
            base.Execute();
        }
        public override System.Drawing.Font PreviousFont
        {
            set { }
        }

        override public System.Drawing.Font ModifyFont(System.Drawing.Font font)
        {
            return FontModifier.SetUnderline(font, this.IsChecked);
        }
        /// <summary>
        /// Like the bold version, this only copies the font's Underline flag into State and leaves
        /// oNewFont untouched.
        /// </summary>
        public override void SetFont(System.Drawing.Font font)
        {
            if (font != null)
                this.State = font.Underline;
            else
                this.State = false;
        }

		public override void Undo()
		{
			ChangeFontToUnderlineCommand command = this.Clone() as ChangeFontToUnderlineCommand;
			command.UndoRedoState = UndoRedoState.Undo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.SupportUndo = false;
			command.Execute( !this.oState );
		}

		public override void Redo()
		{
			ChangeFontToUnderlineCommand command = this.Clone() as ChangeFontToUnderlineCommand;
			command.UndoRedoState = UndoRedoState.Redo;
			command.CustomContext = this.CustomContext;
			command.StringData = this.oStringData;
			command.SupportUndo = false;
			command.Execute( this.oState );
		}
		public bool IsUnderline
		{
			get{ return this.oIsChecked; }
		}
		public override object Clone()
		{
			return new ChangeFontToUnderlineCommand( this._document );
		}
    }
}
