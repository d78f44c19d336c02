/*
 * Wraps an ActionBase as a text button element, so the element's enabled state follows the action
 * and parameter edits mark the document dirty. Element data reaches the Action setter through
 * SetElementData. The setter moves the host link and event subscriptions from the old action to
 * the new one, refreshes the new action, then runs the Element_Refresh context command. Finished
 * text-align commands write their alignment into the theme's TextButton font. Assigning a Theme
 * sets the checked state of the three alignment commands from that font.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// TextButtonDocument definition.
    /// </summary>
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetActionCommand", PrismEnvironmentType.Analysis)]

    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignLeftCommand", PrismEnvironmentType.Analysis)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignRightCommand", PrismEnvironmentType.Analysis)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.TextAlignCenterCommand", PrismEnvironmentType.Analysis)]

    public class TextButtonDocument : ElementDocument, IActionHost, IRefresh, ICommandsManagedThemed, IThemed
    {
        public const string _RootNode = "TextButtonDocument";

        #region Constructors

        /// <summary>
        /// Creates a new instance of the TextButtonDocument.
        /// </summary>
        /// <param name="parent">The owner context of this document.</param>
        public TextButtonDocument(IContext parent)
            : this(string.Empty, parent)
        { }
        /// <summary>
        /// Builds a fresh Theme with centered TextButton text and assigns it through the Theme
        /// setter, so the TextAlignCenter command state is set on creation.
        /// </summary>
        public TextButtonDocument(string title, IContext parent)
            : base(title, parent)
        {
            Theme theme = new Theme(this);
            theme[ThemeFontDefs.TextButton].SetHAlign(TextAlignment.Center);
            Theme = theme;
        }

        /// <summary>
        /// These two constructors assign no Theme here, so Theme stays null until it is set.
        /// </summary>
        public TextButtonDocument(IContext parent, string DID) : base(parent,DID) { }
        public TextButtonDocument(Prism.Runtime.AES.Host.Environment env, string DID) : base(env,DID) {}

        #endregion //Constructors

        #region IDisposable

        /// <summary>
        /// Clears the field directly, so the Action setter's unhooking and refresh command do not
        /// run here.
        /// </summary>
        public override void Dispose()
        {
            _action = null;
            base.Dispose();
        }

        #endregion

        #region Base Class Overrides

            #region MemberFunctions

        /// <summary>
        /// Container and ThemeRoot are both read from Parent, so the action is refreshed once the
        /// new parent is in place.
        /// </summary>
        public override void SetParent(ContextDocument parent)
        {
            base.SetParent(parent);
            if (Action != null)
            {
                Action.Refresh();
            }
        }

        /// <summary>
        /// Only TextAlignCommand instances change the TextButton font alignment; every command then
        /// still reaches the base handler.
        /// </summary>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            if (source is LanveRel.InformationSharing.Commands.TextAlignCommand)
            {
                Theme[ThemeFontDefs.TextButton].TextAlign = (source as LanveRel.InformationSharing.Commands.TextAlignCommand).HorizontalAlignment;
            }
            base.OnCommandExecutionFinished(source, e);
        }

        /// <summary>
        /// Null data is ignored and leaves the current Action in place. Any type other than
        /// ActionBase throws a type error before anything changes.
        /// </summary>
        public override void SetElementData(object data)
        {
            if (data == null) return;
            if ((data is ActionBase) == false)
                throw TypeErrorException.Generate(data.GetType(), typeof(ActionBase));

            Action = (data as ActionBase);
        }

            #endregion //MemberFunctions

        #endregion //Base Class Overrides

        #region Private Members

        /// <summary>
        /// Backing flag for IsEnabled; starts false and is changed only through that setter.
        /// </summary>
        private bool _enabled = false;

        #endregion //Private Members

        #region Public Properties

            #region Action

        public IAnalyticalPanel Container
        {
            get { return this.Parent as IAnalyticalPanel; }
        }

        
        private ActionBase _action;
        /// <summary>
        /// The order matters: detach the old action, store the new one, wire it, refresh it, then
        /// run the element refresh command.
        /// </summary>
        public ActionBase Action
        {
            get { return _action; }
            set
            {
                // Clears Host and removes all three handlers so a replaced action no longer
                // updates this element.
                if (_action != null)
                {
                    _action.Host = null;
                    _action.EnabledChanged -= HandleActionEnabledChanged;
                    _action.ParameterValueAdded -= HandleActionParameterChanged;
                    _action.ParameterValueRemoved -= HandleActionParameterChanged;
                }
                _action = value;
                if (_action == null)
                {
                    // With no action the element is disabled, since no EnabledChanged events can
                    // arrive to set it.
                    IsEnabled = false;
                }
                else
                {
                    _action.Host = this;
                    _action.EnabledChanged += HandleActionEnabledChanged;
                    _action.ParameterValueAdded += HandleActionParameterChanged;
                    _action.ParameterValueRemoved += HandleActionParameterChanged;

                    // The refresh runs after the handlers are attached, so an EnabledChanged
                    // raised during it already updates IsEnabled.
                    _action.Refresh();
                }
                // Runs for both null and non-null assignments, including the initial one from
                // SetElementData.
                CreateContextCommand("Element_Refresh").Execute();

            }
        }

            #endregion //Action

            #region IsEnabled

        public bool IsEnabled
        {
            get { return _enabled; }
            set
            {
                // Repeated assignment of the same value is a no-op and raises nothing.
                if (_enabled == value) return;
                _enabled = value;

                PrismDocument rootDoc = Root;
                // The value is still stored, but no change notification is raised without a root
                // or while the root is loading or saving.
                if (rootDoc == null || rootDoc.Loading || rootDoc.Saving) return;

                RaisePropertyChanged("IsEnabled");
            }
        }

            #endregion //IsEnabled

        #endregion

        #region Public Methods

            #region Refresh
        /// <summary>
        /// Does nothing when no action is attached.
        /// </summary>
        public void Refresh()
        {
            if (_action != null) _action.Refresh();
        }
            #endregion //Refresh

        #endregion //Public Methods

        #region Private Methods

            #region _
        /// <summary>
        /// Both parameter adds and removals mark the document as changed, whatever the parameter.
        /// </summary>
        private void HandleActionParameterChanged(IIntelliParameterized sender, IntelliParameterEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Subscribed only on the current _action, so the sender is taken to be an ActionBase.
        /// </summary>
        private void HandleActionEnabledChanged(object sender, EventArgs e)
        {
            IsEnabled = ((ActionBase)sender).Enabled;
        }
            #endregion //_

        #endregion //Private Methods

        #region IThemed Members

        public bool SupportBodyColorChanges { get { return true; } }

        public bool SupportFontChanges { get { return true; } }

        public bool SupportBorderChanges { get { return true; } }

        public ThemeBorderDef ContextedBorderDefinition
        {
            get
            {
                // The border definition is looked up for the button border together with its
                // shadow.
                return Theme[new ThemeBorderDefs[] { ThemeBorderDefs.TextButton, ThemeBorderDefs.TextButtonShadow }];
            }
        }

        public ThemeColorDef ContextedBodyColorDefinition
        {
            get
            {
                return Theme.GetColorDef(ThemeBodyColorDefs.TextButton);
            }
        }

        public ThemeFontDef ContextedFontDefinition
        {
            get
            {
                return Theme.GetFontDef(ThemeFontDefs.TextButton);
            }
        }

        public virtual void CreateCustomDefinitions(CustomDefinitions defs) { }

        public bool IsThemeRoot
        {
            get { return false; }
        }

        /// <summary>
        /// Null when the parent does not implement IThemed; IsThemeRoot is false, so theming is
        /// resolved through the parent.
        /// </summary>
        public IThemed ThemeRoot
        {
            get { return this.Parent as IThemed; }
        }

        private Theme _theme;
        public Theme Theme
        {
            get { return _theme; }
            set
            {
                // A null theme is stored as is, and the command updates below are skipped.
                _theme = value;
                if (_theme != null)
                {
                    _theme.UpdateContextCommands();

                    // If the theme has no TextButton font, the alignment command states are left
                    // unchanged.
                    ThemeFontDef font = _theme.TryGetFontDef(ThemeFontDefs.TextButton);
                    if (font != null)
                    {
                        // HorizontalAlignment has only Left, Right and Center, so exactly one
                        // command is marked. For example, the title constructor's Center marks
                        // TextAlignCenter true and the other two false.
                        UpdateStateCommand("TextAlignLeft", font.TextAlign == HorizontalAlignment.Left);
                        UpdateStateCommand("TextAlignRight", font.TextAlign == HorizontalAlignment.Right);
                        UpdateStateCommand("TextAlignCenter", font.TextAlign == HorizontalAlignment.Center);
                    }
                }
            }
        }

        /// <summary>
        /// These three properties always name the TextButton definitions, which matches the
        /// definitions used by the Contexted properties above.
        /// </summary>
        public ThemeBodyColorDefs BodyColorDefs
        {
            get { return ThemeBodyColorDefs.TextButton; }
        }

        public ThemeBorderDefs BorderDefs
        {
            get { return ThemeBorderDefs.TextButton; }
        }

        public ThemeFontDefs FontDefs
        {
            get { return ThemeFontDefs.TextButton; }
        }

        #endregion
    }
}
