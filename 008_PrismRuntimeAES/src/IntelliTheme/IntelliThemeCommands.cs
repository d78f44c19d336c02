/*
 * Provides undo-capable theme editing commands for documents that implement
 * ICommandsManagedThemed: font name and size, border edge type, border, font and back colors, and
 * two holders for border line style and width selections. Each command is bound to its owning
 * document. Undo and Redo never reverse state in place: they clone a fresh instance, copy only the
 * context it needs, turn off SupportUndo so the replay is not recorded again, and execute it with
 * the stored old or new value. The color and border commands resolve the document's current
 * contexted definition, write the change into its Theme, and then run the document's
 * IntelliTheme.RefreshTheme context command. Font name and size state is saved in a
 * GenericDictionary and restored from it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.Base;


namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// Changes only the family name of the contexted font and keeps the previous name so Undo can
	/// replay it.
	/// </summary>
	[CommandSettings("ChangeFontName", true, true)]
	public class ChangeFontNameCommand : ChangeFontCommand
	{
		#region Declaration
		public const string Key = "ChangeFontName";
		protected string oOldFontName;
		protected string oNewFontName;
		/// <summary>
		/// Set only by ExecutionBody and never cleared, so HasExecuted reports whether this
		/// instance has ever completed a run.
		/// </summary>
		protected bool oHasExecuted;
		#endregion
		public ChangeFontNameCommand(IContext document) : base(document)
		{
		}
		public ChangeFontNameCommand(IContext document, object[] args) : base(document, args)
		{
		}
		/// <summary>
		/// Records the previous name in addition to what the base keeps, so the old name stays in
		/// step with the previous font captured by the base class.
		/// </summary>
		protected override void SetPreviousFontData(Font font)
		{
			base.SetPreviousFontData(font);

			oOldFontName = font.Name;
		}
		/// <summary>
		/// Applies the new name to oOldFont, the font as it was before the change, then asks the
		/// theme to update its contexted font commands.
		/// </summary>
		protected override void UpdateThemeInstance(ICommandsManagedThemed themed)
		{
			themed.ContextedFontDefinition.Font = ModifyFont(oOldFont);
			themed.Theme.UpdateContextedFontCommands();
		}
		/// <summary>
		/// Write-only: only the name of the assigned font is kept, not the font object.
		/// </summary>
		public override Font PreviousFont
		{
			set { oOldFontName = value.Name; }
		}
        /// <summary>
        /// Delegates to FontModifier.SetName with the stored new name; this command contributes
        /// only the name.
        /// </summary>
        public override Font ModifyFont(Font font)
		{
			return FontModifier.SetName(font, oNewFontName);
		}
		public override void SetFont(Font font)
		{
			// Only the name is taken from the font; null stores an empty string. The UI refreshes
			// only when SupportUI is set.
			if (font == null)
				oNewFontName = "";
			else
				oNewFontName = font.Name;

			if (SupportUI)
				RefreshUI();
		}
		protected override void BeforeExecution(ref bool cancel)
		{
			//Make sure that the new name is valid font:
			try
			{
				// The probe font is built and discarded. When oNewFont is null there is no size or
				// style to build it from, so the check is skipped.
				if (oNewFont != null)
					new Font(oNewFontName, oNewFont.Size, oNewFont.Style);
			}
			catch
			{
				cancel = false;
			}

			//Call base:
			base.BeforeExecution(ref cancel);
		}
		/// <summary>
		/// Moves the current new name and font into the old slots before storing the requested
		/// name, so the old values describe the state just before this run. For example, with Arial
		/// as the new name, a call for Verdana makes the old name Arial and the new name Verdana. A
		/// new Font is built from the old font's size and style only when an old font exists;
		/// otherwise both fonts stay null.
		/// </summary>
		public void Execute(string fontName)
		{
			oOldFontName = oNewFontName;
			oNewFontName = fontName;
			oOldFont = oNewFont;
			if (oOldFont != null)
				oNewFont = new Font(oNewFontName, oOldFont.Size, oOldFont.Style);
			
			Execute();
		}
		/// <summary>
		/// The flag is set after the base body returns, so an exception in the base body leaves
		/// HasExecuted false.
		/// </summary>
		public override void ExecutionBody()
		{
			base.ExecutionBody();
			oHasExecuted = true;
		}
		/// <summary>
		/// Replays the change on a fresh clone using the old name. The clone starts with only the
		/// document, so Undo copies CustomContext and StringData, marks the clone as an undo run,
		/// and turns off SupportUndo so the replay is not pushed as a new undoable step.
		/// </summary>
		public override void Undo()
		{
			ChangeFontNameCommand c = Clone() as ChangeFontNameCommand;
			c.UndoRedoState = UndoRedoState.Undo;
			c.CustomContext = CustomContext;
			c.StringData = oStringData;
			c.SupportUndo = false;
			c.Execute(oOldFontName);
		}
		/// <summary>
		/// Mirrors Undo, but replays oNewFontName and marks the clone as a redo run.
		/// </summary>
		public override void Redo()
		{
			ChangeFontNameCommand c = Clone() as ChangeFontNameCommand;
			c.UndoRedoState = UndoRedoState.Redo;
			c.CustomContext = CustomContext;
			c.StringData = oStringData;
			c.SupportUndo = false;
			c.Execute(oNewFontName);
		}
		public bool HasExecuted
		{
			get { return oHasExecuted; }
		}
		public override bool IsRootChangeFontCommand
		{
			get { return false; }
		}

		/// <summary>
		/// Stores the name without touching oNewFont or the old name. The UI refreshes only when
		/// SupportUI is set.
		/// </summary>
		public string NewFontName
		{
			get { return oNewFontName; }
			set
			{
				oNewFontName = value;

				if (SupportUI)
					RefreshUI();
			}
		}

		/// <summary>
		/// Each entry is added only when its key is absent, so any value already in the dictionary,
		/// including one written by the base call above, takes precedence.
		/// </summary>
		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			base.SerializeCommandData(cmdata);

			if (!cmdata.ContainsKey(_NewNameKey))
				cmdata.Add(_NewNameKey, oNewFontName);

			if (!cmdata.ContainsKey(_PrevNameKey))
				cmdata.Add(_PrevNameKey, oOldFontName);

			if (!cmdata.ContainsKey(_StringData))
				cmdata.Add(_StringData, oStringData);
		}
		/// <summary>
		/// Only keys present in the dictionary overwrite fields. Missing keys leave the current
		/// values untouched, so a partial dictionary restores only part of the state.
		/// </summary>
		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			base.DeserializeCommandData(cmdata);

			if (cmdata.ContainsKey(_NewNameKey))
				oNewFontName = cmdata[_NewNameKey];

			if (cmdata.ContainsKey(_PrevNameKey))
				oOldFontName = cmdata[_PrevNameKey];

			if (cmdata.ContainsKey(_StringData))
				oStringData = cmdata[_StringData];
		}
		#region ICloneable
		/// <summary>
		/// Returns a fresh command bound to the same document. No name, font, context or string
		/// data is carried over, which is why Undo and Redo set those on the clone themselves.
		/// </summary>
		public override object Clone()
		{
			return new ChangeFontNameCommand(_document);
		}
		#endregion
	}

	/// <summary>
	/// Changes the size of the contexted font and keeps the previous size for Undo. When execution
	/// finishes, it also pushes the new size to the instance the document has registered under Key.
	/// </summary>
	[CommandSettings("ChangeFontSize", true, true)]
	public class ChangeFontSizeCommand : ChangeFontCommand
	{
		#region Declaration
		public const string Key = "ChangeFontSize";
		protected float oOldFontSize;
		protected float oNewFontSize;
		#endregion
		public ChangeFontSizeCommand(IContext document) : base(document)
		{
		}
		public ChangeFontSizeCommand(IContext document, object[] args) : base(document, args)
		{
		}
		/// <summary>
		/// Records the previous size in addition to what the base keeps.
		/// </summary>
		protected override void SetPreviousFontData(Font font)
		{
			base.SetPreviousFontData(font);

			oOldFontSize = font.Size;
		}
		/// <summary>
		/// Write-only: only the size of the assigned font is kept.
		/// </summary>
		public override Font PreviousFont
		{
			set { oOldFontSize = value.Size; }
		}
        /// <summary>
        /// Delegates to FontModifier.SetSize with oNewFontSize; this command contributes only the
        /// size.
        /// </summary>
        public override Font ModifyFont(Font font)
		{
			return FontModifier.SetSize(font, oNewFontSize);
		}
		public override void SetFont(Font font)
		{
			// A null font stores -1 as the new size; otherwise the font's size is taken. The UI
			// refreshes only when SupportUI is set.
			if (font == null)
				oNewFontSize = -1;
			else
				oNewFontSize = font.Size;

			if (SupportUI)
				RefreshUI();
		}
		/// <summary>
		/// Moves the current new size into oOldFontSize before storing the requested one. For
		/// example, with 10 as the new size, Execute(12) leaves the old size at 10 and the new size
		/// at 12. No Font object is built here before the base pipeline runs.
		/// </summary>
		public void Execute(float FontSize)
		{
			oOldFontSize = oNewFontSize;
			oNewFontSize = FontSize;

			base.Execute();
		}
		/// <summary>
		/// Replays the change on a fresh clone using the old size. It copies CustomContext and
		/// StringData, marks the clone as an undo run, and turns off SupportUndo so the replay is
		/// not recorded again.
		/// </summary>
		public override void Undo()
		{
			ChangeFontSizeCommand c = Clone() as ChangeFontSizeCommand;
			c.UndoRedoState = UndoRedoState.Undo;
			c.CustomContext = CustomContext;
			c.StringData = oStringData;
			c.SupportUndo = false;
			c.Execute(oOldFontSize);
		}
		/// <summary>
		/// Mirrors Undo with oNewFontSize and the Redo state.
		/// </summary>
		public override void Redo()
		{
			ChangeFontSizeCommand c = Clone() as ChangeFontSizeCommand;
			c.UndoRedoState = UndoRedoState.Redo;
			c.CustomContext = CustomContext;
			c.StringData = oStringData;
			c.SupportUndo = false;
			c.Execute(oNewFontSize);
		}
		protected override void ExecutionFinished(CommandEventArgs e)
		{
			//This is done to make sure that custom toolbar is upgraded when executing this command:
			(Document.ContextCommands[Key] as ChangeFontSizeCommand).NewFontSize = oNewFontSize;
			base.ExecutionFinished(e);
		}
		public override bool IsRootChangeFontCommand
		{
			get { return false; }
		}
		public float NewFontSize
		{
			get { return oNewFontSize; }
			set
			{
				oNewFontSize = value;

				// Refreshes only when this object is the instance registered under Key, so clones
				// used for Undo and Redo store the value without redrawing. Casting both sides to
				// object makes this a reference comparison.
				if (SupportUI)
					if ((object)Document.ContextCommands[Key] == (object)this)
						RefreshUI();
			}
		}

		/// <summary>
		/// Sizes are written with float.ToString and read back with float.Parse, both under the
		/// current culture, so values round-trip when written and read under the same culture. As
		/// in the name command, keys already present are left unchanged.
		/// </summary>
		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			base.SerializeCommandData(cmdata);

			if (!cmdata.ContainsKey(_NewSizeKey))
				cmdata.Add(_NewSizeKey, oNewFontSize.ToString());

			if (!cmdata.ContainsKey(_PrevSizeKey))
				cmdata.Add(_PrevSizeKey, oOldFontSize.ToString());

			if (!cmdata.ContainsKey(_StringData))
				cmdata.Add(_StringData, oStringData);
		}
		/// <summary>
		/// Missing keys leave fields as they are. A present but unparsable size makes float.Parse
		/// throw FormatException.
		/// </summary>
		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			base.DeserializeCommandData(cmdata);

			if (cmdata.ContainsKey(_NewSizeKey))
				oNewFontSize = float.Parse(cmdata[_NewSizeKey]);

			if (cmdata.ContainsKey(_PrevSizeKey))
				oOldFontSize = float.Parse(cmdata[_PrevSizeKey]);

			if (cmdata.ContainsKey(_StringData))
				oStringData = cmdata[_StringData];
		}
		#region ICloneable
		/// <summary>
		/// Fresh instance bound only to the document; Undo and Redo copy the other state
		/// themselves.
		/// </summary>
		public override object Clone()
		{
			return new ChangeFontSizeCommand(_document);
		}
		#endregion
	}

    /// <summary>
    /// Sets which edges of the contexted theme border are drawn. The edge type comes either from
    /// Execute(BorderEdgeType) or from the command parameter parsed as an enum name, and it is
    /// written into the document's Theme.
    /// </summary>
    [CommandSettings("IntelliTheme_SetBorder", true, true)]
    public class SetBorderCommand : DocCommand
    {
        #region Declaration
        public const string Key = "IntelliTheme_SetBorder";
        /// <summary>
        /// Stays None until SetBorderType or one of the Execute overloads assigns it.
        /// </summary>
        protected BorderEdgeType borderEdgeType = BorderEdgeType.None;
        private Color oBorderColor = Color.Black;
        private int oBorderWidth = 0;
        private DashStyle oBorderStyle = DashStyle.Solid;
        #endregion
        /// <summary>
        /// Both constructors turn on undo and UI support.
        /// </summary>
        public SetBorderCommand(IContext document)
            : base(document)
        {
            SupportUndo = true;
            SupportUI = true;
        }
        public SetBorderCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
        }
        public Color BorderColor
        {
            get { return oBorderColor; }
            set { oBorderColor = value; }
        }
        public DashStyle BorderStyle
        {
            get { return oBorderStyle; }
            set { oBorderStyle = value; }
        }
        public int BorderWidth
        {
            get { return oBorderWidth; }
            set { oBorderWidth = value; }
        }
        public BorderEdgeType BorderEdgeType
        {
            get { return borderEdgeType; }
        }
        /// <summary>
        /// Replays on a fresh clone. Only the command parameter is copied, so the clone's
        /// parameterless Execute parses the same edge type again.
        /// </summary>
        public override void Undo()
        {
            SetBorderCommand c = (SetBorderCommand)Clone();
            c.SupportUndo = false;
            c.UndoRedoState = UndoRedoState.Undo;
            c.CommandParameter = CommandParameter;
            c.Execute();
        }
        public override void Redo()
        {
            SetBorderCommand c = (SetBorderCommand)Clone();
            c.UndoRedoState = UndoRedoState.Redo;
            c.SupportUndo = false;
            c.CommandParameter = CommandParameter;
            c.Execute();
        }
        /// <summary>
        /// Stores the edge type without running the command. The UI refreshes only when SupportUI
        /// is set.
        /// </summary>
        public void SetBorderType(BorderEdgeType edgeType)
        {
            borderEdgeType = edgeType;

            if (SupportUI)
                RefreshUI();
        }
        /// <summary>
        /// After the base check, disables the command when a themed document has no contexted
        /// border definition. Documents that are not ICommandsManagedThemed get only the base
        /// check.
        /// </summary>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;
                if (c.ContextedBorderDefinition == null)
                {
                    cancel = false;
                    Enabled = false;
                }
            }
        }
        public override void Execute()
        {
            // Enum.Parse here is case-sensitive. It throws on a null, empty or unknown name and
            // also accepts numeric strings. The field is overwritten before the base pipeline
            // runs.
            borderEdgeType = (BorderEdgeType)Enum.Parse(typeof(BorderEdgeType), _commandParameter);
            base.Execute();
        }
        /// <summary>
        /// Uses the given value directly and skips parameter parsing.
        /// </summary>
        public void Execute(BorderEdgeType borderEdgeType)
        {
            this.borderEdgeType = borderEdgeType;
            base.Execute();
        }
        public override void ExecutionBody()
        {
            // Acts only on ICommandsManagedThemed documents. A DefinitionKey of -1 throws
            // NotImplementedException; any other key is cast to ThemeBorderDefs. RefreshTheme runs
            // after the edge type is stored so the refresh sees the updated theme.
            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;
                ThemeBorderDef definition = c.ContextedBorderDefinition;
                if (definition.DefinitionKey == -1)
                    throw new NotImplementedException("Setting Custom definition from toolbar is currently not supported.");

                c.Theme.SetBorderEdgeType(
                    (ThemeBorderDefs)definition.DefinitionKey,
                    borderEdgeType);
                c.CreateContextCommand("IntelliTheme.RefreshTheme").Execute();
            }
        }
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new SetBorderCommand(_document);
        }
        #endregion
    }
    /// <summary>
    /// Holds the LineStyle chosen in a border style picker. Its ExecutionBody is empty, so
    /// executing it only stores the selection and runs the base pipeline.
    /// </summary>
    [CommandSettings("ChangeBorderStylesSelection", true, true)]
    public class ChangeBorderStylesSelectionCommand : DocCommand, IContainerCommand
    {
        #region Declaration
        public const string Key = "ChangeBorderStylesSelection";
        public LineStyle oSelectedItem;
        #endregion
        public ChangeBorderStylesSelectionCommand(IContext document)
            : base(document)
        {
            SupportUI = true;
        }
        public ChangeBorderStylesSelectionCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = true;
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeBorderStylesSelectionCommand(this._document);
        }
        #endregion
        /// <summary>
        /// The selection is stored before the base pipeline starts, so it is already in place
        /// during execution.
        /// </summary>
        public void Execute(LineStyle selection)
        {
            oSelectedItem = selection;
            base.Execute();
        }
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        public override void ExecutionBody() { }
        #region Undo / Redo

        /// <summary>
        /// Undo and Redo replay on a fresh clone with SupportUndo turned off. Neither copies the
        /// selection to the clone.
        /// </summary>
        public override void Undo()
        {
            ChangeBorderStylesSelectionCommand c = (ChangeBorderStylesSelectionCommand)Clone();
            c.SupportUndo = false;
            c.UndoRedoState = UndoRedoState.Undo;
            c.Execute();
        }
        public override void Redo()
        {
            ChangeBorderStylesSelectionCommand c = (ChangeBorderStylesSelectionCommand)Clone();
            c.UndoRedoState = UndoRedoState.Redo;
            c.SupportUndo = false;
            c.Execute();
        }
        #endregion
        public LineStyle NewLineStyle
        {
            get { return oSelectedItem; }
            set { oSelectedItem = value; }
        }
        /// <summary>
        /// SelectedElement and SelectedObject read and write the same field as NewLineStyle through
        /// plain enum casts. For example, setting 2 stores (LineStyle)2 whether or not 2 is a
        /// defined member.
        /// </summary>
        public int SelectedElement
        {
            get { return (int)oSelectedItem; }
            set { oSelectedItem = (LineStyle)value; }
        }
        public int SelectedObject
        {
            get { return (int)oSelectedItem; }
            set { oSelectedItem = (LineStyle)value; }
        }
    }
    /// <summary>
    /// Integer counterpart of the style selection command. NewLineStyle, SelectedElement and
    /// SelectedObject all read and write oSelectedItem, and the empty ExecutionBody means executing
    /// only stores the value.
    /// </summary>
    [CommandSettings("ChangeBorderWidthsSelection", true, true)]
    public class ChangeBorderWidthsSelectionCommand : DocCommand, IContainerCommand
    {
        #region Declaration
        public const string Key = "ChangeBorderWidthsSelection";
        public int oSelectedItem;
        #endregion
        public ChangeBorderWidthsSelectionCommand(IContext document)
            : base(document)
        {
            SupportUI = true;
        }
        public ChangeBorderWidthsSelectionCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = true;
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeBorderWidthsSelectionCommand(this._document);
        }
        #endregion
        /// <summary>
        /// The value is stored before the base pipeline runs.
        /// </summary>
        public void Execute(int selection)
        {
            oSelectedItem = selection;
            base.Execute();
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
        }
        public override void ExecutionBody() { }
        #region Undo / Redo

        /// <summary>
        /// Undo and Redo replay on a fresh clone with SupportUndo turned off. The selected width is
        /// not copied to the clone.
        /// </summary>
        public override void Undo()
        {
            ChangeBorderWidthsSelectionCommand c = (ChangeBorderWidthsSelectionCommand)Clone();
            c.SupportUndo = false;
            c.UndoRedoState = UndoRedoState.Undo;
            c.Execute();
        }
        public override void Redo()
        {
            ChangeBorderWidthsSelectionCommand c = (ChangeBorderWidthsSelectionCommand)Clone();
            c.UndoRedoState = UndoRedoState.Redo;
            c.SupportUndo = false;
            c.Execute();
        }
        #endregion
        public int NewLineStyle
        {
            get { return oSelectedItem; }
            set { oSelectedItem = value; }
        }
        public int SelectedElement
        {
            get { return oSelectedItem; }
            set { oSelectedItem = value; }
        }
        public int SelectedObject
        {
            get { return oSelectedItem; }
            set { oSelectedItem = value; }
        }
    }

    /// <summary>
    /// Adds no execution logic of its own to ChangeColorCommand. Both constructors turn on
    /// UpdateUIColor and SupportUndo, and Undo and Redo replay on fresh clones with SupportUndo
    /// turned off.
    /// </summary>
    [CommandSettings("ChangeBorderStyleColor", true, true)]
    public class ChangeBorderStyleColorCommand : ChangeColorCommand
    {
        #region Declaration
        public const string Key = "ChangeBorderStyleColor";
        #endregion
        public ChangeBorderStyleColorCommand(IContext document)
            : base(document)
        {
            UpdateUIColor = true;
            SupportUndo = true;
        }
        public ChangeBorderStyleColorCommand(IContext document, object[] args)
            : base(document, args)
        {
            UpdateUIColor = true;
            SupportUndo = true;
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeBorderStyleColorCommand(_document);
        }
        #endregion
        #region Undo/Redo
        public override void Undo()
        {
            ChangeBorderStyleColorCommand c = (ChangeBorderStyleColorCommand)Clone();
            c.CustomContext = CustomContext;
            c.SupportUndo = false;
            c.UndoRedoState = UndoRedoState.Undo;
            c.Execute();
        }
        public override void Redo()
        {
            ChangeBorderStyleColorCommand c = (ChangeBorderStyleColorCommand)Clone();
            c.UndoRedoState = UndoRedoState.Redo;
            c.SupportUndo = false;
            c.Execute();
        }
        #endregion
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
        }
        public override void ExecutionBody()
        {
            base.ExecutionBody();
        }
    }
    /// <summary>
    /// Changes or resets the color of the document's contexted border definition in its Theme.
    /// Color.Empty as the new color means the definition is reset.
    /// </summary>
    [CommandSettings("IntelliTheme_SetBorderColor", true, true)]
    public class ChangeBorderColorCommand : ChangeColorCommand
    {
        #region Declaration
        public const string Key = "IntelliTheme_SetBorderColor";
        #endregion
        public ChangeBorderColorCommand(IContext document)
            : base(document)
        {
        }
        public ChangeBorderColorCommand(IContext document, object[] args)
            : base(document, args)
        {
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeBorderColorCommand(_document);
        }
        #endregion
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.BorderDefs != ThemeBorderDefs.None)
                {
                    if (c.ContextedBorderDefinition != null)
                    {
                        // Captures the current border color as the old color. When the theme does
                        // not report this definition as overridden, Color.Empty is recorded
                        // instead, which matches ExecutionBody, where Color.Empty leads to
                        // Theme.Reset. Nothing is captured when BorderDefs is None or no
                        // definition is in context.
                        oOldColor = c.ContextedBorderDefinition.Color;
                        if (c.Theme.IsOverriden(
                            (ThemeBorderDefs)c.ContextedBorderDefinition.DefinitionKey) == false)
                            oOldColor = Color.Empty;
                    }
                }
            }
        }
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        public override void ExecutionBody()
        {
            // The base body runs first. The theme is then changed only when BorderDefs is not None
            // and a definition is in context.
            base.ExecutionBody();

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.BorderDefs != ThemeBorderDefs.None)
                {
                    ThemeBorderDef definition = c.ContextedBorderDefinition;
                    if (definition != null)
                    {
                        // A key of -1 throws NotImplementedException; any other key is cast to
                        // ThemeBorderDefs.
                        if (definition.DefinitionKey == -1)
                            throw new NotImplementedException("Setting Custom definition from toolbar is currently not supported.");

                        // For example, an empty new color resets the definition to the theme's own
                        // value, while Color.Red sets Red as an override for it.
                        if (CColors.Equals(Color.Empty, oNewColor))
                        {
                            c.Theme.Reset(
                                (ThemeBorderDefs)definition.DefinitionKey);
                        }
                        else
                        {
                            c.Theme.SetBorderColor(
                                (ThemeBorderDefs)definition.DefinitionKey,
                                oNewColor);
                        }

                        // The refresh runs after the theme change so the document shows the new or
                        // reset color.
                        c.CreateContextCommand("IntelliTheme.RefreshTheme").Execute();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Follows the same pattern as the border color command, applied to the contexted font
    /// definition. It is gated by FontDefs and writes the color with SetFontColor.
    /// </summary>
    [CommandSettings("ChangeFontColor", true, true)]
    public class ChangeFontColorCommand : ChangeColorCommand
    {
        #region Declaration
        public const string Key = "ChangeFontColor";
        #endregion
        public ChangeFontColorCommand(IContext document)
            : base(document)
        {
        }
        public ChangeFontColorCommand(IContext document, object[] args)
            : base(document, args)
        {
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeFontColorCommand(_document);
        }
        #endregion
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.FontDefs != ThemeFontDefs.None)
                {
                    if (c.ContextedFontDefinition != null)
                    {
                        // Color.Empty replaces the captured color when the theme does not mark
                        // this definition as overridden, matching the reset path in ExecutionBody.
                        oOldColor = c.ContextedFontDefinition.Color;
                        if (c.Theme.IsOverriden(
                            (ThemeFontDefs)c.ContextedFontDefinition.DefinitionKey) == false)
                            oOldColor = Color.Empty;
                    }
                }
            }
        }
        public override void ExecutionBody()
        {
            // Runs the base body first. It then resets the definition on Color.Empty or sets an
            // override otherwise, and refreshes the theme last. A key of -1 throws
            // NotImplementedException.
            base.ExecutionBody();

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.FontDefs != ThemeFontDefs.None)
                {
                    ThemeFontDef definition = c.ContextedFontDefinition;
                    if (definition != null)
                    {
                        if (definition.DefinitionKey == -1)
                            throw new NotImplementedException("Setting Custom definition from toolbar is currently not supported.");

                        if (CColors.Equals(Color.Empty, oNewColor))
                        {
                            c.Theme.Reset(
                                (ThemeFontDefs)definition.DefinitionKey);
                        }
                        else
                        {
                            c.Theme.SetFontColor(
                                (ThemeFontDefs)definition.DefinitionKey,
                                oNewColor);
                        }

                        c.CreateContextCommand("IntelliTheme.RefreshTheme").Execute();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same pattern for the body color definition, gated by BodyColorDefs. The old
    /// color comes from the definition's MainColor, and the new color is written with SetBodyColor.
    /// </summary>
    [CommandSettings("ChangeBackColor", true, true)]
    public class ChangeBackColorCommand : ChangeColorCommand
    {
        #region Declaration
        public const string Key = "ChangeBackColor";
        #endregion
        public ChangeBackColorCommand(IContext document)
            : base(document)
        {
        }
        public ChangeBackColorCommand(IContext document, object[] args)
            : base(document, args)
        {
        }
        #region ICloneable Members
        public override object Clone()
        {
            return new ChangeBackColorCommand(_document);
        }
        #endregion
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.BodyColorDefs != ThemeBodyColorDefs.None)
                {
                    if (c.ContextedBodyColorDefinition != null)
                    {
                        // MainColor is the value captured here. Color.Empty replaces it when the
                        // theme reports no override for this definition.
                        oOldColor = c.ContextedBodyColorDefinition.MainColor;
                        if (c.Theme.IsOverriden(
                            (ThemeBodyColorDefs)c.ContextedBodyColorDefinition.DefinitionKey) == false)
                            oOldColor = Color.Empty;
                    }
                }
            }
        }
        public override void ExecutionBody()
        {
            // Runs the base body first. It then resets the definition on Color.Empty or sets its
            // body color otherwise, and refreshes the theme last. A key of -1 throws
            // NotImplementedException.
            base.ExecutionBody();

            if (Document is ICommandsManagedThemed)
            {
                ICommandsManagedThemed c = Document as ICommandsManagedThemed;

                if (c.BodyColorDefs != ThemeBodyColorDefs.None)
                {
                    ThemeColorDef definition = c.ContextedBodyColorDefinition;
                    if (definition != null)
                    {
                        if (definition.DefinitionKey == -1)
                            throw new NotImplementedException("Setting Custom definition from toolbar is currently not supported.");

                        if (CColors.Equals(Color.Empty, oNewColor))
                        {
                            c.Theme.Reset(
                                (ThemeBodyColorDefs)definition.DefinitionKey);
                        }
                        else
                        {
                            c.Theme.SetBodyColor(
                                (ThemeBodyColorDefs)definition.DefinitionKey,
                                oNewColor);
                        }

                        c.CreateContextCommand("IntelliTheme.RefreshTheme").Execute();
                    }
                }
            }
        }
    }
}
