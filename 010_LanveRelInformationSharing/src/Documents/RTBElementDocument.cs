/*
 * Backs a rich-text canvas element by storing its RTF string, relaying font, color and alignment
 * commands between its view and its context commands, and answering theme queries. Before those
 * commands run, undo is switched off for them. When one finishes, the view's RTF is pushed through
 * the "RTF.Update" context command and copied into the RTF property, and font state is mirrored
 * into the context commands, but the push and mirroring happen only when the view is not editing.
 * Theme answers are fixed, except that no body color is given while editing.
 */
namespace LanveRel.InformationSharing.Documents
{
	using System;

	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.AES.IntelliTheme;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Serialization;
	using Prism.Runtime.AES;

	using Prism.Libraries.QuestionComposition;

	using LanveRel.InformationSharing.Commands;
	using LanveRel.InformationSharing.CanvasViews.Sheet;
    using Prism.Runtime.AES.Commands;

    /// <summary>
    /// The font, style and alignment commands are attached with the Application environment type;
    /// UpdateRTFCommand is attached without one and is reached by the name "RTF.Update".
    /// </summary>
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignCenterCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.UpdateRTFCommand")]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignLeftCommand", PrismEnvironmentType.Application)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignRightCommand", PrismEnvironmentType.Application)]
    public class RTBElementDocument : ElementDocument, IRichTextDocument, IThemed
    {
        /// <summary>
        /// Set by the title constructor or the Theme setter; the constructors taking a document id
        /// or environment do not create one.
        /// </summary>
        private Theme _theme;
        public const string _RtfNode = "RTF";
        public const string _RootNode = "RTBElement";
        /// <summary>
        /// Starts empty, so RTF is never null unless a null is assigned.
        /// </summary>
        string _rtf = string.Empty;

        /// <summary>
        /// The theme is built around this document and immediately refreshes its context commands,
        /// so theme-dependent commands reflect it from construction.
        /// </summary>
        public RTBElementDocument(string title, IContext parent)
            : base(title, parent)
        {
            _theme = new Theme(this);
            _theme.UpdateContextCommands();
        }

        public RTBElementDocument(IContext parent)
            : this(string.Empty, parent)
        {
        }

        /// <summary>
        /// No Theme is created here; one must be assigned through the Theme property before theme
        /// members are read.
        /// </summary>
        public RTBElementDocument(IContext parent, string did)
            : base(parent, did)
        {
        }

        public RTBElementDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
        }

        /// <summary>
        /// Runs after base processing so the decision on undo is made on the command as the base
        /// left it.
        /// </summary>
        public override void OnProcessCommand(Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
            IRTBView v = View as IRTBView;
            if (v != null)
            {
                // Background color changes skip undo only while the view is editing; outside
                // editing they keep their undo support.
                if (command is ChangeFontColorCommand || command is TextAlignCommand || command is ChangeFontCommand ||
                  (command is Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand && v.Editing))
                {
                    (command as DocCommand).SupportUndo = false;
                }
            }
        }

        /// <summary>
        /// Base handling runs first, then the result is read back from the view.
        /// </summary>
        public override void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            if (source is ChangeFontColorCommand || source is TextAlignCommand || source is ChangeFontCommand)
            {
                IRTBView v = View as IRTBView;
                if (v != null)
                {
                    // Outside editing mode the view's current RTF is sent through "RTF.Update"
                    // together with the finished command.
                    if (!v.Editing)
                    {
                        (CreateContextCommand("RTF.Update") as UpdateRTFCommand).Execute(
						                                (View as RTBView).RTF, source);
                    }
                    // The document copy is refreshed on every matching command, editing or not, so
                    // it follows whatever the view holds.
                    RTF = v.RTF;

					// In editing mode the context commands are left as they are.
					if (!v.Editing)
					{
						// Bold, italic and underline report their checked state; font name and
						// size instead copy their new value into this document's own
						// "ChangeFontName" and "ChangeFontSize" commands, so those show the last
						// choice.
						if (source is ChangeFontToBoldCommand || source is ChangeFontToItalicCommand ||
						source is ChangeFontToUnderlineCommand)
						{
							UpdateStateCommand(source.Name, (source as ChangeFontStyleCommand).IsChecked);
						}
						else if (source is ChangeFontNameCommand)
						{
							(ContextCommands["ChangeFontName"] as ChangeFontNameCommand).NewFontName = (source as ChangeFontNameCommand).NewFontName;
						}
						else if (source is ChangeFontSizeCommand)
						{
							(ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = (source as ChangeFontSizeCommand).NewFontSize;
						}
					}
                }
            }
        }

        /// <summary>
        /// Anything other than a string, including null, is ignored and leaves RTF unchanged.
        /// </summary>
        public override void SetElementData(object data)
        {
            if (!(data is string))
            {
                return;
            }
            RTF = (string)data;
        }

        /// <summary>
        /// Re-runs "RTF.Update" with the view's current RTF and no source command; View must be an
        /// RTBView.
        /// </summary>
        public void ReloadRTF()
        {
            (CreateContextCommand("RTF.Update") as UpdateRTFCommand).Execute((View as RTBView).RTF);
        }

		/// <summary>
		/// Plain storage: setting it does not refresh the view or run any command.
		/// </summary>
		public string RTF
        {
            get
            {
                return _rtf;
            }
            set
            {
                _rtf = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to support changes in the body color.
        /// </summary>
        /// <value>
        /// Returns true to enable body color changes, otherwise returns false.
        /// </value>
        public bool SupportBodyColorChanges
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to support changes in element fonts.
        /// </summary>
        /// <value>
        /// Returns true to enable font changes, otherwise returns false.
        /// </value>
        public bool SupportFontChanges
        {
            // Theme fonts do not apply here, which matches ContextedFontDefinition returning null
            // and FontDefs returning NONE.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to support changes in element border.
        /// </summary>
        /// <value>
        /// Returns true to enable border changes, otherwise returns false.
        /// </value>
        public bool SupportBorderChanges
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the border definition of the contexted element.
        /// </summary>
        /// <value>
        /// An object of type <see cref="ThemeBorderDef"/> from which this element should inherit
        /// its border.
        /// </value>
        public virtual ThemeBorderDef ContextedBorderDefinition
        {
            get
            {
                return Theme.GetBorderDef(ThemeBorderDefs.PanelBorder);
            }
        }

        /// <summary>
        /// Gets the color-body definition of the contexted element.
        /// </summary>
        /// <value>
        /// An object of type <see cref="ThemeColorDef"/> from which this element should inherit
        /// its color body.
        /// </value>
        public virtual ThemeColorDef ContextedBodyColorDefinition
        {
            get
            {
                RTBView v = View as RTBView;
                // While the view is editing, no body color definition is given; otherwise the
                // theme's Control_Fill color is used.
                if (v != null && v.Editing)
                {
                    return null;
                }
                return Theme.GetColorDef(ThemeBodyColorDefs.Control_Fill);
            }
        }

        /// <summary>
        /// Gets the font definition of the contexted element.
        /// </summary>
        /// <value>
        /// An object of type <see cref="ThemeFontDef"/> from which this element should inherit
        /// its color font.
        /// </value>
        public virtual ThemeFontDef ContextedFontDefinition
        {
            get
            {
                return null;
            }
        }

        public virtual void CreateCustomDefinitions(CustomDefinitions defs)
        {
        }

        /// <summary>
        /// Null when the parent is not IThemed.
        /// </summary>
        public virtual IThemed ThemeRoot
        {
            get
            {
                return Parent as IThemed;
            }
        }

        public virtual Theme Theme
        {
            get
            {
                return _theme;
            }

            // The new value must not be null, since its context commands are refreshed right away.
            set
            {
                _theme = value;
                _theme.UpdateContextCommands();
            }
        }

        public virtual ThemeFontDefs FontDefs
        {
            get
            {
                return ThemeFontDefs.NONE;
            }
        }

        public virtual ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                return ThemeBodyColorDefs.Control_Fill;
            }
        }

        public virtual ThemeBorderDefs BorderDefs
        {
            get
            {
                return ThemeBorderDefs.PanelBorder;
            }
        }

        /// <summary>
        /// Always false, so theme lookups go to ThemeRoot, which is the parent.
        /// </summary>
        public virtual bool IsThemeRoot
        {
            get
            {
                return false;
            }
        }
    }
}
