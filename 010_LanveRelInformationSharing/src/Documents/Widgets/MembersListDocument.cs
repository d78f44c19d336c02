/*
 * A list widget document tied by its attributes to a list query builder, a list format provider, a
 * single-dimension selection panel and three data panels keyed MEASURES, ROWS and BG. The typed
 * properties cast the generic Data members to these concrete types, so they rely on the attributes
 * staying in step. The title constructor sets a white main color, leaves the widget out of the
 * scope hierarchy and turns off set display and auto selection, while InitDataAttributes loads the
 * builder and panel options from the list widget settings defaults. The theme context switches
 * between a widget look and a header look.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Widgets.Settings;
using LanveRel.InformationSharing.Widgets.DataFormatting;

namespace LanveRel.InformationSharing.Documents.Widgets
{
    /// <summary>
    /// Alignment and data-editing commands are offered only in the Designer environment, while
    /// copying selected member text is offered in the Author, Presenter and WebPresenter
    /// environments.
    /// </summary>
    [AttachContextCommand(typeof(TextAlignRightCommand), PrismEnvironmentType.Designer)]
    [AttachContextCommand(typeof(TextAlignCenterCommand), PrismEnvironmentType.Designer)]
    [AttachContextCommand(typeof(TextAlignLeftCommand), PrismEnvironmentType.Designer)]
    [AttachContextCommand(typeof(EditWidgetDataCommand), PrismEnvironmentType.Designer)]
    [AttachContextCommand(typeof(CopySelectedMembersTextCommand), PrismEnvironmentType.Author | PrismEnvironmentType.Presenter | PrismEnvironmentType.WebPresenter)]
    [QueryBuilder(typeof(ListBuilder))]
    [FormatProvider(typeof(ListFormatProvider))]
    [SelectionPanel(typeof(SingleDimensionSelectionPanel))]
    [DataPanel(typeof(MeasuresPanel), ID = "MEASURES")]
    [DataPanel(typeof(ListPanel), ID = "ROWS")]
    [DataPanel(typeof(BgPanel), ID = "BG")]
    [DefaultScopeBinding(ScopeBindings.Static)]
    public class MembersListDocument : WidgetDocumentV2
    {
        public static readonly string XmlRoot = typeof(MembersListDocument).Name;

        private TextSearchType _searchType;

        public MembersListDocument(IContext parent) :
            this(string.Empty, parent) { }

        public MembersListDocument(string title, IContext parent) : base(title, parent)
        {
            Theme[ThemeBodyColorDefs.MAIN].MainColor = System.Drawing.Color.White;
            IsInScopeHierarchy = false;
            QueryBuilder.IsShowingSets = false;
            SelectionPanel.AutoSelectionMode = SelectionMode.None;
        }

        /// <summary>
        /// Applies none of the theme or builder settings of the title constructor and does not call
        /// UpdateCommands.
        /// </summary>
        public MembersListDocument(IContext parent, string DID) : base(parent, DID) { }

        /// <summary>
        /// Of the four constructors, only this environment-based one calls UpdateCommands after
        /// base construction.
        /// </summary>
        public MembersListDocument(Prism.Runtime.AES.Host.Environment env, string did) : base(env, did)
        {
            UpdateCommands();
        }

        /// <summary>
        /// Points the contexted color and font at the main body color and caption font; both
        /// context setters use the same top and left border pair, so switching changes only color
        /// and font.
        /// </summary>
        internal void SetThemeContextToWidget()
        {
            ContextedBodyColorDefinition = Theme[ThemeBodyColorDefs.MAIN];
            ContextedFontDefinition = Theme[ThemeFontDefs.CAPTION];
            ContextedBorderDefinition = Theme[ThemeBorderDefs.BORDER_TOP, ThemeBorderDefs.BORDER_LEFT];
        }

        internal void SetThemeContextToHeader()
        {
            ContextedBodyColorDefinition = Theme[ThemeBodyColorDefs.HEADERS];
            ContextedFontDefinition = Theme[ThemeFontDefs.CHART_TITLES];
            ContextedBorderDefinition = Theme[ThemeBorderDefs.BORDER_TOP, ThemeBorderDefs.BORDER_LEFT];
        }

        public TextSearchType SearchType
        {
            get { return _searchType; }
            set { UpdateOnChangeAndRaise(ref _searchType, value, "SearchType"); }
        }

        #region Properties

        public ListPanel ListPanel
        {
            get
            {
                return Data.Panels.Get<ListPanel>("ROWS");
            }
        }

        public ListBuilder QueryBuilder
        {
            get { return (ListBuilder)Data.QueryBuilder; }
        }

        public SingleDimensionSelectionPanel SelectionPanel
        {
            get { return (SingleDimensionSelectionPanel)Data.SelectionPanel; }
        }

        public ArrayResult ArrayResult
        {
            get { return Data.QueryResult as ArrayResult; }
        }
        #endregion

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);

            // When the active color context is anything other than the header color, such as the
            // main color set by SetThemeContextToWidget, a back-color change is also copied into
            // the HEADERS color; the null check skips this before any context is set.
            if (source is ChangeBackColorCommand && ContextedBodyColorDefinition != null && ContextedBodyColorDefinition.DefinitionKey != (int)ThemeBodyColorDefs.HEADERS)
                Theme.SetBodyColor(ThemeBodyColorDefs.HEADERS, ((ChangeBackColorCommand)source).NewColor);
        }

        public override void InitDataAttributes()
        {
            base.InitDataAttributes();

            SingleDimensionSelectionPanel currSelectionPanel = this.SelectionPanel;
            ListBuilder currBuilder = (ListBuilder)this._data.QueryBuilder;

            // These settings defaults replace the AutoSelectionMode and IsShowingSets values from
            // the title constructor when this runs after it.
            currSelectionPanel.AutoSelectionMode = Settings__Widgets__List.Instance.Default_AutoSelectionMode;
            currSelectionPanel.IsMultiSelection = Settings__Widgets__List.Instance.Default_IsMultiSelection;
            currBuilder.IsShowingSets = Settings__Widgets__List.Instance.Default_IsShowingTotals;
            currBuilder.IsPagedQuery = Settings__Widgets__List.Instance.Default_IsPagedQuery;
            currBuilder.PagedResultRowCount = Settings__Widgets__List.Instance.Default_PagedQuerySize;
        }

        protected internal override void InitThemeContext()
        {
            // The widget context is set before the base method runs, so the base finds the main
            // color and caption font definitions already in place.
            SetThemeContextToWidget();
            base.InitThemeContext();
        }

        public override void CreateCustomDefinitions(CustomDefinitions defs)
        {
            base.CreateCustomDefinitions(defs);

            // Adds a scrollbar definition built from the same theme as the other custom
            // definitions.
            defs.Add(new ScrollbarDef(defs.Theme));
        }
    }
}
