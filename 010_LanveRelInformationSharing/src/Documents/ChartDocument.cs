using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using Dundas.Charting.WinControl;
using LanveRel.GridServices;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Widgets.DataFormatting;
using LanveRel.InformationSharing.Widgets.Settings;
using LanveRel.InformationSharing.Widgets.Views;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.MetadataRefresh;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;
using Prism.Dravovex;
using DialogResult = System.Windows.Forms.DialogResult;
using Environment = Prism.Runtime.AES.Host.Environment;
using HybridDictionary = System.Collections.Specialized.HybridDictionary;
using MessageBox = System.Windows.Forms.MessageBox;
using LegendStyle = Dundas.Charting.WinControl.LegendStyle;
using PrismGradientType = Dundas.Charting.WinControl.GradientType;

namespace LanveRel.InformationSharing.Documents
{
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand")]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand(typeof(CopyWidgetDataToClipboard))]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ExportQADataToExcelCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ExportQADataToExcelWithDialogCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ShowWidgetQueryCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.SetTypeCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.RefreshChartDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.AttachChartDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ShowLegendCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.CustomizeChartCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.FlipRowsAndColumnsCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.OpenChartCustomizeWindowCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.OpenChartCustomizeAxisWindowCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ShowHide3DCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ChangeSeriesOrderingCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.PropertiesChangedCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ExportChartToImageCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.AddNewChartDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ChartGridSourceModifiedCommand")]
	[AttachContextCommand("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.EditChartWidgetDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.RefreshDocumentSerializationContextCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.DocumentSerializationContextUpdatedCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.LoadChartAppearanceChangedCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.SetChartAppearanceChangedCommand")]
	[CommandListener("LanveRel.InformationSharing.Commands.RemoveElementsCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.ExportWidgetsToExcelCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.SetCommaStyleCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.SetCurrencyStyleCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.SetPercentageStyleCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.IncreaseDecimalCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.DecreaseDecimalCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.EditWidgetDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.UpdateWidgetDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.BatchUpdateWidgetDataCommand")]
	[AttachContextCommand("LanveRel.InformationSharing.Commands.CreateBackgroundWidgetCommand")]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand", PrismEnvironmentType.Presentation)]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand")]
	[AttachContextCommand("Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand")]
	[DefaultScopeBinding(ScopeBindings.IntelliScopeBinding)]

    [FormatProvider(typeof(ChartFormatProvider))]
    public class ChartDocument : SelectionWidgetDocument, IPrismMetadataOwner, IQueriable, IDatasourceConsumer, ISelectionWidget
    {
        #region Delegates

        public delegate void ContextGainedEventHandler();
        public delegate void ContextLostEventHandler();
        public delegate void FlipDataEventHandler();
        #endregion

        #region Events
        /// <summary>
        /// Occurs when [flip data].
        /// </summary>
        public event FlipDataEventHandler DataFlipped;
        /// <summary>
        /// Occurs when [context gained].
        /// </summary>
        public event ContextGainedEventHandler ContextGained;
        /// <summary>
        /// Occurs when [context lost].
        /// </summary>
        public event ContextLostEventHandler ContextLost;
        #endregion

        #region Constants

        /// <summary>
        /// The COMPONENT_XM L_ TAG
        /// </summary>
        internal string COMPONENT_XML_TAG = "<?xml version=\"1.0\" encoding=\"utf-16\"?>";
        // This is the name of the root element used for chart XML.
        public const string _RootNode = "Chart";
        /// <summary>
        /// The HIDIN g_ SERIES
        /// </summary>
        public const string HIDING_SERIES = "Charts of type 'Pie' or 'Doughnut' may not contain more than one series.  Only the first series will be visible and the rest will be hidden.";
        /// <summary>
        /// The HIDIN g_ SERIE s_ TITLE
        /// </summary>
        public const string HIDING_SERIES_TITLE = "Hiding series";
        #endregion

        #region Vars
        /// <summary>
        /// The o cloned series
        /// </summary>
        Hashtable oClonedSeries = new Hashtable();
        /// <summary>
        /// The o cloned series positions
        /// </summary>
        Hashtable oClonedSeriesPositions = new Hashtable();
        /// <summary>
        /// The o show empty points
        /// </summary>
        private bool oShowEmptyPoints = true;
        /// <summary>
        /// The o value mask decimal places
        /// </summary>
        private int oValueMaskDecimalPlaces = 2;
        /// <summary>
        /// The o chart element
        /// </summary>
        private ChartView oChartElement;
        /// <summary>
        /// The o chart type
        /// </summary>
        private int oChartType = (int)Dundas.Charting.WinControl.SeriesChartType.Column;
        /// <summary>
        /// The o chart color scaling
        /// </summary>
        private PrismChartColorScaling oChartColorScaling = PrismChartColorScaling.NoColorScale;
        /// <summary>
        /// The o attached properties
        /// </summary>
        private PropertyBag _attachedProperties;
        /// <summary>
        /// The o right angle axes
        /// </summary>
        private bool oRightAngleAxes = true;
        /// <summary>
        /// The o is stand alone
        /// </summary>
        private bool oIsStandAlone;
        /// <summary>
        /// The o is dummy data
        /// </summary>
        private bool oIsDummyData;
        /// <summary>
        /// The o light style
        /// </summary>
        private int oLightStyle = (int)Dundas.Charting.WinControl.LightStyle.Realistic;
        /// <summary>
        /// The o y angle
        /// </summary>
        private int oYAngle = 1;
        /// <summary>
        /// The o color scheme
        /// </summary>
        private PrismChartColorPalette oColorScheme = PrismChartColorPalette.Pastel;
        /// <summary>
        /// The o series drawing style
        /// </summary>
        private string oSeriesDrawingStyle = "Default";
        /// <summary>
        /// The o series pie drawing style
        /// </summary>
        private string oSeriesPieDrawingStyle = "Default";
        /// <summary>
        /// The o series colors
        /// </summary>
        private ColorCollection oSeriesColors = new ColorCollection();
        /// <summary>
        /// The o is set
        /// </summary>
        private bool oIsSet;
        /// <summary>
        /// The o linked grid
        /// </summary>
        private GridDocument oLinkedGridDocument;
        /// <summary>
        /// The o attached to grid
        /// </summary>
        private bool oAttachedToGrid;
        /// <summary>
        /// The o editor panels
        /// </summary>
        private WidgetPanel[] oEditorPanels;
        /// <summary>
        /// The o gradient type
        /// </summary>
        private int oGradientType = (int)Dundas.Charting.WinControl.GradientType.TopBottom;
        /// <summary>
        /// The o max bubble size
        /// </summary>
        private int oMaxBubbleSize = 20;
        /// <summary>
        /// The o marker size
        /// </summary>
        private int oMarkerSize = 5;
        #region Chart Properties

        /// <summary>
        /// The o legend background color
        /// </summary>
        private Color oLegendBackColor = Color.Transparent;
        /// <summary>
        /// The o default grid color
        /// </summary>
        private Color oDefaultGridColor = Color.Gray;
        /// <summary>
        /// The o y axis major grid lines color
        /// </summary>
        private Color oYAxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o x axis major grid lines color
        /// </summary>
        private Color oXAxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o z axis major grid lines color
        /// </summary>
        private Color oZAxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o y2 axis major grid lines color
        /// </summary>
        private Color oY2AxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o x2 axis major grid lines color
        /// </summary>
        private Color oX2AxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o z2 axis major grid lines color
        /// </summary>
        private Color oZ2AxisMajorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o y2 axis minor grid lines color
        /// </summary>
        private Color oY2AxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o x2 axis minor grid lines color
        /// </summary>
        private Color oX2AxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o z2 axis minor grid lines color
        /// </summary>
        private Color oZ2AxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o y axis minor grid lines color
        /// </summary>
        private Color oYAxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o x axis minor grid lines color
        /// </summary>
        private Color oXAxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o z axis minor grid lines color
        /// </summary>
        private Color oZAxisMinorGridLinesColor = Color.Gray;
        /// <summary>
        /// The o x axis major grid lines draw style
        /// </summary>
        private int oXAxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o x2 axis major grid lines draw style
        /// </summary>
        private int oX2AxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o y axis major grid lines draw style
        /// </summary>
        private int oYAxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Dot;
        /// <summary>
        /// The o y2 axis major grid lines draw style
        /// </summary>
        private int oY2AxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o x axis minor grid lines draw style
        /// </summary>
        private int oXAxisMinorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o x2 axis minor grid lines draw style
        /// </summary>
        private int oX2AxisMinorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o y axis minor grid lines draw style
        /// </summary>
        private int oYAxisMinorGridLinesDrawStyle = (int)ChartDashStyle.Dot;
        /// <summary>
        /// The o y2 axis minor grid lines draw style
        /// </summary>
        private int oY2AxisMinorGridLinesDrawStyle = (int)ChartDashStyle.Solid;
        /// <summary>
        /// The o x axis major grid line interval
        /// </summary>
        private double oXAxisMajorGridLineInterval = double.NaN;
        /// <summary>
        /// The o x2 axis major grid line interval
        /// </summary>
        private double oX2AxisMajorGridLineInterval = double.NaN;
        /// <summary>
        /// The o y axis major grid line interval
        /// </summary>
        private double oYAxisMajorGridLineInterval = double.NaN;
        /// <summary>
        /// The o y2 axis major grid line interval
        /// </summary>
        private double oY2AxisMajorGridLineInterval = double.NaN;
        /// <summary>
        /// The o x axis minor grid line interval
        /// </summary>
        private double oXAxisMinorGridLineInterval = double.NaN;
        /// <summary>
        /// The o x2 axis minor grid line interval
        /// </summary>
        private double oX2AxisMinorGridLineInterval = double.NaN;
        /// <summary>
        /// The o y axis minor grid line interval
        /// </summary>
        private double oYAxisMinorGridLineInterval = double.NaN;
        /// <summary>
        /// The o y2 axis minor grid line interval
        /// </summary>
        private double oY2AxisMinorGridLineInterval = double.NaN;
        /// <summary>
        /// The o legend visible
        /// </summary>
        private bool oLegendVisible = true;
        /// <summary>
        /// The o y axis major grid lines visible
        /// </summary>
        private bool oYAxisMajorGridLinesVisible = true;
        /// <summary>
        /// The o legend span percentage
        /// </summary>
        private int oLegendSpanPercentage = 50;
        /// <summary>
        /// The o legend border color
        /// </summary>
        private Color oLegendBorderColor = Color.DarkGray;
        /// <summary>
        /// The o auto fit text
        /// </summary>
        private bool oAutoFitText = true;
        /// <summary>
        /// The o legend style
        /// </summary>
        private LegendStyle oLegendStyle = LegendStyle.Row;
        /// <summary>
        /// The o legend alignment
        /// </summary>
        private StringAlignment oLegendAlignment = StringAlignment.Center;
        #endregion
        /// <summary>
        /// The is showing tooltip
        /// </summary>
        private bool _isShowingTooltip = Settings__Widgets__Chart.Instance.Default_IsShowingTooltips;
        /// <summary>
        /// The o is in query error state
        /// </summary>
        private bool oIsInQueryErrorState;
        /// <summary>
        /// The o excute
        /// </summary>
        private bool oExcute = true;
        #endregion


        #region Fields
        /// <summary>
        /// The o value mask
        /// </summary>
        public IValueMask oValueMask;
        /// <summary>
        /// The o value mask Y2
        /// </summary>
        public IValueMask oValueMaskY2;
        #endregion
        #region Props
        /// <summary>
        /// Gets a value indicating whether this instance is showing tooltip.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is showing tooltip; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowingTooltip
        {
            get { return _isShowingTooltip; }
            set
            {
                // The helper is given the field by reference so it can update the field and raise
                // the change for "IsShowingTooltip".
                this.UpdateOnChangeAndRaise(ref _isShowingTooltip, value, "IsShowingTooltip");
            }
        }
        /// <summary>
        /// The _scope binding
        /// </summary>
        private ScopeBindings _scopeBinding;
        /// <summary>
        /// Gets or sets the scope binding.
        /// </summary>
        /// <value>
        /// The scope binding.
        /// </value>
        public ScopeBindings ScopeBinding
        {
            get { return _scopeBinding; }
            set
            {
                // Setting the same value returns early, so no event is raised. While initializing,
                // the value is stored silently.
                if (_scopeBinding == value) return;

                _scopeBinding = value;

                if (!IsInitializing)
                    RaisePropertyChanged("ScopeBinding");
            }
        }

        /// <summary>
        /// The _is in scope hierarchy
        /// </summary>
        private bool _isInScopeHierarchy;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is in scope hierarchy.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in scope hierarchy; otherwise, <c>false</c>.
        /// </value>
        public bool IsInScopeHierarchy
        {
            get { return _isInScopeHierarchy; }
            set
            {
                // Setting the same value does nothing. While initializing, no event is raised.
                if (_isInScopeHierarchy == value) return;
                _isInScopeHierarchy = value;
                if (!IsInitializing)
                    RaisePropertyChanged("IsInScopeHierarchy");
            }
        }

        /// <summary>
        /// Gets or sets the selection orientation.
        /// </summary>
        /// <value>The selection orientation.</value>
        public SelectionOrientation SelectionOrientation
        {
            get
            {
                // A read-only chart always reports Data orientation, whatever value is stored.
                if (ReadOnly)
                    return SelectionOrientation.Data;
                return _selectionOrientation;
            }
            set
            {
                if (value == _selectionOrientation)
                    return;
                _selectionOrientation = value;
                // Outside initialization, a new orientation is applied at once through
                // ChangeWidgetData, so the widget's data is reloaded. During loading, only the
                // field is set.
                if (!IsInitializing)
                {
                    var app = Root;
                    if (app != null)
                        ((ChangeWidgetDataCommand)app.IntelliApp.CreateContextCommand("ChangeWidgetData")).Execute(this);
                }
            }
        }

        /// <summary>
        /// The _selection orientation
        /// </summary>
        internal SelectionOrientation _selectionOrientation;

        /// <summary>
        /// The o data selection
        /// </summary>
        private ChartDataSelection oDataSelection;
        /// <summary>
        /// Gets or sets the data selection.
        /// </summary>
        /// <value>
        /// The data selection.
        /// </value>
        public ChartDataSelection DataSelection
        {
            get { return (oDataSelection); }
            set
            {
                oDataSelection = value;
                // The selection is re-hosted on this chart. Assigning null throws here.
                oDataSelection.Host = this;
            }
        }

        internal bool IsOrderingChanged = false;

        /// <summary>
        /// Gets or sets a value indicating whether [has custom colors].
        /// </summary>
        /// <value><c>true</c> if [has custom colors]; otherwise, <c>false</c>.</value>
	    internal bool HasCustomColors { get { return oHasCustomColors; } set { oHasCustomColors = value; } }
        /// <summary>
        /// The o has custom colors
        /// </summary>
	    private bool oHasCustomColors;

        internal bool IsNewTemplateChart = false;
        internal bool IsSeriesColorSet = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show empty points].
        /// </summary>
        /// <value><c>true</c> if [show empty points]; otherwise, <c>false</c>.</value>
	    internal bool ShowEmptyPoints { get { return oShowEmptyPoints; } set { oShowEmptyPoints = value; } }
        private string[] oChartSeriesNames;
        private PrismChartColorPalette oChartColorModelStyle;
        private bool oFlipState;
        /// <summary>
        /// Gets or sets a value indicating whether [flip state].
        /// </summary>
        /// <value><c>true</c> if [flip state]; otherwise, <c>false</c>.</value>
        public bool FlipState
        {
            get { return oFlipState; }
            set
            {
                // The flip happens only when something is subscribed to DataFlipped. With no
                // subscriber, both the event and the state change are skipped and FlipState keeps
                // its old value. The handler runs before the field changes, so during the callback
                // FlipState still returns the old value.
                if (oFlipState != value)
                {
                    if (DataFlipped != null)
                    {
                        DataFlipped();
                        oFlipState = value;
                    }
                }
            }
        }
        /// <summary>
        /// The o squeeze data
        /// </summary>
        private bool oSqueezeData;

        /// <summary>
        /// Gets a value indicating whether this instance is bar.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is bar; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBar()
        {
            // A chart counts as a bar chart when either the stored chart type or the appearance
            // type is 5, 6 or 7.
            return (oChartType == 5 || oChartType == 6 ||
                oChartType == 7 || AppearanceType == 5 ||
                AppearanceType == 6 || AppearanceType == 7);
        }
        /// <summary>
        /// The o chart data
        /// </summary>
        private object oChartData;
        /// <summary>
        /// The o is3 d
        /// </summary>
        private bool oIs3D;
        /// <summary>
        /// The o wall width
        /// </summary>
        private int oWallWidth;
        /// <summary>
        /// The o point depth
        /// </summary>
        private int oPointDepth;
        /// <summary>
        /// The o perspective
        /// </summary>
        private int oPerspective;
        /// <summary>
        /// The o x angle
        /// </summary>
        private int oXAngle;
        /// <summary>
        /// The o clustered
        /// </summary>
        private bool oClustered;
        #region CHART PROPERTIES

        //Chart Properties
        /// <summary>
        /// The o chart back color
        /// </summary>
        private Color oChartBackColor;
        /// <summary>
        /// The o back gradient end color
        /// </summary>
        private Color oBackGradientEndColor;
        /// <summary>
        /// The o chart area gradient type
        /// </summary>
        private PrismGradientType oChartAreaGradientType;
        /// <summary>
        /// The o chart area back color
        /// </summary>
        private Color oChartAreaBackColor;
        /// <summary>
        /// The o chart area back gradient end color
        /// </summary>
        private Color oChartAreaBackGradientEndColor;
        /// <summary>
        /// The o show label as value
        /// </summary>
        private bool oShowLabelAsValue;
        /// <summary>
        /// The o area border color
        /// </summary>
        private Color oAreaBorderColor;
        /// <summary>
        /// The o area border style
        /// </summary>
        private PrismChartLineDrawStyle oAreaBorderStyle;
        /// <summary>
        /// The o series border style
        /// </summary>
        private int oSeriesBorderStyle;
        /// <summary>
        /// The o series border color
        /// </summary>
        private Color oSeriesBorderColor;
        /// <summary>
        /// The o series back gradient type
        /// </summary>
        private int oSeriesBackGradientType;
        /// <summary>
        /// The o series back gradient end color
        /// </summary>
        private Color oSeriesBackGradientEndColor;
        /// <summary>
        /// The o series back hatch style
        /// </summary>
        private int oSeriesBackHatchStyle;
        /// <summary>
        /// The o series border width
        /// </summary>
        private int oSeriesBorderWidth;
        /// <summary>
        /// The o series shadow color
        /// </summary>
        private Color oSeriesShadowColor;
        /// <summary>
        /// The o series shadow offset
        /// </summary>
        private int oSeriesShadowOffset;
        /// <summary>
        /// The o top title
        /// </summary>
        private string oTopTitle;
        /// <summary>
        /// The o bottom title
        /// </summary>
        private string oBottomTitle;
        /// <summary>
        /// The o left title
        /// </summary>
        private string oLeftTitle;
        /// <summary>
        /// The o right title
        /// </summary>
        private string oRightTitle;
        /// <summary>
        /// The o legend values
        /// </summary>
        private string[] oLegendValues;
        /// <summary>
        /// The o top title font
        /// </summary>
        private Font oTopTitleFont;
        /// <summary>
        /// The o bottom title font
        /// </summary>
        private Font oBottomTitleFont;
        /// <summary>
        /// The o left title font
        /// </summary>
        private Font oLeftTitleFont;
        /// <summary>
        /// The o right title font
        /// </summary>
        private Font oRightTitleFont;
        /// <summary>
        /// The o legend font
        /// </summary>
        private Font oLegendFont;
        /// <summary>
        /// The o y axis font
        /// </summary>
        private Font oYAxisFont;
        /// <summary>
        /// The o x axis font
        /// </summary>
        private Font oXAxisFont;
        /// <summary>
        /// The o z axis font
        /// </summary>
        private Font oZAxisFont;
        /// <summary>
        /// The o y2 axis font
        /// </summary>
        private Font oY2AxisFont;
        /// <summary>
        /// The o x2 axis font
        /// </summary>
        private Font oX2AxisFont;
        /// <summary>
        /// The o z2 axis font
        /// </summary>
        private Font oZ2AxisFont;
        /// <summary>
        /// The o data points opacity
        /// </summary>
        private int oDataPointsOpacity;
        /// <summary>
        /// The o legend colors
        /// </summary>
        private Color[] oLegendColors;
        /// <summary>
        /// The o y axis color
        /// </summary>
        private Color oYAxisColor;
        /// <summary>
        /// The o x axis color
        /// </summary>
        private Color oXAxisColor;
        /// <summary>
        /// The o z axis color
        /// </summary>
        private Color oZAxisColor;
        /// <summary>
        /// The o y2 axis color
        /// </summary>
        private Color oY2AxisColor;
        /// <summary>
        /// The o x2 axis color
        /// </summary>
        private Color oX2AxisColor;
        /// <summary>
        /// The o z2 axis color
        /// </summary>
        private Color oZ2AxisColor;
        /// <summary>
        /// The o y axis font color
        /// </summary>
        private Color oYAxisFontColor;
        /// <summary>
        /// The o x axis font color
        /// </summary>
        private Color oXAxisFontColor;
        /// <summary>
        /// The o z axis font color
        /// </summary>
        private Color oZAxisFontColor;
        /// <summary>
        /// The o y2 axis font color
        /// </summary>
        private Color oY2AxisFontColor;
        /// <summary>
        /// The o x2 axis font color
        /// </summary>
        private Color oX2AxisFontColor;
        /// <summary>
        /// The o z2 axis font color
        /// </summary>
        private Color oZ2AxisFontColor;
        /// <summary>
        /// The o y axis major grid lines thickness
        /// </summary>
        private int oYAxisMajorGridLinesThickness;
        /// <summary>
        /// The o x axis major grid lines thickness
        /// </summary>
        private int oXAxisMajorGridLinesThickness;
        /// <summary>
        /// The o z axis major grid lines thickness
        /// </summary>
        private int oZAxisMajorGridLinesThickness;
        /// <summary>
        /// The o y2 axis major grid lines thickness
        /// </summary>
        private int oY2AxisMajorGridLinesThickness;
        /// <summary>
        /// The o x2 axis major grid lines thickness
        /// </summary>
        private int oX2AxisMajorGridLinesThickness;
        /// <summary>
        /// The o z2 axis major grid lines thickness
        /// </summary>
        private int oZ2AxisMajorGridLinesThickness;
        /// <summary>
        /// The o y2 axis minor grid lines thickness
        /// </summary>
        private int oY2AxisMinorGridLinesThickness;
        /// <summary>
        /// The o x2 axis minor grid lines thickness
        /// </summary>
        private int oX2AxisMinorGridLinesThickness;
        /// <summary>
        /// The o z2 axis minor grid lines thickness
        /// </summary>
        private int oZ2AxisMinorGridLinesThickness;
        /// <summary>
        /// The o y axis minor grid lines thickness
        /// </summary>
        private int oYAxisMinorGridLinesThickness;
        /// <summary>
        /// The o x axis minor grid lines thickness
        /// </summary>
        private int oXAxisMinorGridLinesThickness;
        /// <summary>
        /// The o z axis minor grid lines thickness
        /// </summary>
        private int oZAxisMinorGridLinesThickness;
        /// <summary>
        /// The o y axis thickness
        /// </summary>
        private int oYAxisThickness;
        /// <summary>
        /// The o x axis thickness
        /// </summary>
        private int oXAxisThickness;
        /// <summary>
        /// The o z axis thickness
        /// </summary>
        private int oZAxisThickness;
        /// <summary>
        /// The o y2 axis thickness
        /// </summary>
        private int oY2AxisThickness;
        /// <summary>
        /// The o x2 axis thickness
        /// </summary>
        private int oX2AxisThickness;
        /// <summary>
        /// The o z2 axis thickness
        /// </summary>
        private int oZ2AxisThickness;
        /// <summary>
        /// The o x axis line draw style
        /// </summary>
        private int oXAxisLineDrawStyle;
        /// <summary>
        /// The o x2 axis line draw style
        /// </summary>
        private int oX2AxisLineDrawStyle;
        /// <summary>
        /// The o y axis line draw style
        /// </summary>
        private int oYAxisLineDrawStyle;
        /// <summary>
        /// The o y2 axis line draw style
        /// </summary>
        private int oY2AxisLineDrawStyle;
        /// <summary>
        /// The o z axis line draw style
        /// </summary>
        private int oZAxisLineDrawStyle;
        /// <summary>
        /// The o z2 axis line draw style
        /// </summary>
        private int oZ2AxisLineDrawStyle;
        /// <summary>
        /// The o x axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oXAxisLineCapStyle;
        /// <summary>
        /// The o x2 axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oX2AxisLineCapStyle;
        /// <summary>
        /// The o y axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oYAxisLineCapStyle;
        /// <summary>
        /// The o y2 axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oY2AxisLineCapStyle;
        /// <summary>
        /// The o z axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oZAxisLineCapStyle;
        /// <summary>
        /// The o z2 axis line cap style
        /// </summary>
        private PrismChartLineCapStyle oZ2AxisLineCapStyle;
        /// <summary>
        /// The o grid ID
        /// </summary>
        private string oGridID;
        /// <summary>
        /// The o x axis visible
        /// </summary>
        private PrismChartAxisEnabled oXAxisVisible;
        /// <summary>
        /// The o y axis visible
        /// </summary>
        private PrismChartAxisEnabled oYAxisVisible;
        /// <summary>
        /// The o z axis visible
        /// </summary>
        private PrismChartAxisEnabled oZAxisVisible;
        /// <summary>
        /// The o x2 axis visible
        /// </summary>
        private PrismChartAxisEnabled oX2AxisVisible;
        /// <summary>
        /// The o y2 axis visible
        /// </summary>
        private PrismChartAxisEnabled oY2AxisVisible;
        /// <summary>
        /// The o z2 axis visible
        /// </summary>
        private PrismChartAxisEnabled oZ2AxisVisible;
        /// <summary>
        /// The o x axis labels visible
        /// </summary>
        private bool oXAxisLabelsVisible;
        /// <summary>
        /// The o y axis labels visible
        /// </summary>
        private bool oYAxisLabelsVisible;
        /// <summary>
        /// The o z axis labels visible
        /// </summary>
        private bool oZAxisLabelsVisible;
        /// <summary>
        /// The o x2 axis labels visible
        /// </summary>
        private bool oX2AxisLabelsVisible;
        /// <summary>
        /// The o y2 axis labels visible
        /// </summary>
        private bool oY2AxisLabelsVisible;
        /// <summary>
        /// The o z2 axis labels visible
        /// </summary>
        private bool oZ2AxisLabelsVisible;
        /// <summary>
        /// The o x axis major grid lines visible
        /// </summary>
        private bool oXAxisMajorGridLinesVisible;
        /// <summary>
        /// The o z axis major grid lines visible
        /// </summary>
        private bool oZAxisMajorGridLinesVisible;
        /// <summary>
        /// The o x2 axis major grid lines visible
        /// </summary>
        private bool oX2AxisMajorGridLinesVisible;
        /// <summary>
        /// The o y2 axis major grid lines visible
        /// </summary>
        private bool oY2AxisMajorGridLinesVisible;
        /// <summary>
        /// The o z2 axis major grid lines visible
        /// </summary>
        private bool oZ2AxisMajorGridLinesVisible;
        /// <summary>
        /// The o x axis minor grid lines visible
        /// </summary>
        private bool oXAxisMinorGridLinesVisible;
        /// <summary>
        /// The o y axis minor grid lines visible
        /// </summary>
        private bool oYAxisMinorGridLinesVisible;
        /// <summary>
        /// The o z axis minor grid lines visible
        /// </summary>
        private bool oZAxisMinorGridLinesVisible;
        /// <summary>
        /// The o x2 axis minor grid lines visible
        /// </summary>
        private bool oX2AxisMinorGridLinesVisible;
        /// <summary>
        /// The o y2 axis minor grid lines visible
        /// </summary>
        private bool oY2AxisMinorGridLinesVisible;
        /// <summary>
        /// The o z2 axis minor grid lines visible
        /// </summary>
        private bool oZ2AxisMinorGridLinesVisible;
        /// <summary>
        /// The o legend margins bottom
        /// </summary>
        private int oLegendMarginsBottom;
        /// <summary>
        /// The o legend margins top
        /// </summary>
        private int oLegendMarginsTop;
        /// <summary>
        /// The o legend margins left
        /// </summary>
        private int oLegendMarginsLeft;
        /// <summary>
        /// The o legend margins right
        /// </summary>
        private int oLegendMarginsRight;
        /// <summary>
        /// The o legend location
        /// </summary>
        private PrismChartLegendLocation oLegendLocation;
        /// <summary>
        /// The o legend position
        /// </summary>
        private PointF oLegendPosition;
        /// <summary>
        /// The o legend size
        /// </summary>
        private SizeF oLegendSize;
        /// <summary>
        /// The o legend border line draw style
        /// </summary>
        private PrismChartLineDrawStyle oLegendBorderLineDrawStyle;
        /// <summary>
        /// The o legend font color
        /// </summary>
        private Color oLegendFontColor;
        /// <summary>
        /// The o legend border thickness
        /// </summary>
        private int oLegendBorderThickness;
        /// <summary>
        /// The o dock inside chart area
        /// </summary>
        private bool oDockInsideChartArea;
        /// <summary>
        /// The o prism legend style
        /// </summary>
        private PrismLegendStyle oPrismLegendStyle;
        /// <summary>
        /// The o min x axis value
        /// </summary>
        private double oMinXAxisValue;
        /// <summary>
        /// The o min x2 axis value
        /// </summary>
        private double oMinX2AxisValue;
        /// <summary>
        /// The o min y axis value
        /// </summary>
        private double oMinYAxisValue;
        /// <summary>
        /// The o min y2 axis value
        /// </summary>
        private double oMinY2AxisValue;
        /// <summary>
        /// The o min z axis value
        /// </summary>
        private double oMinZAxisValue;
        /// <summary>
        /// The o min z2 axis value
        /// </summary>
        private double oMinZ2AxisValue;
        /// <summary>
        /// The o max x axis value
        /// </summary>
        private double oMaxXAxisValue;
        /// <summary>
        /// The o max x2 axis value
        /// </summary>
        private double oMaxX2AxisValue;
        /// <summary>
        /// The o max y axis value
        /// </summary>
        private double oMaxYAxisValue;
        /// <summary>
        /// The o max y2 axis value
        /// </summary>
        private double oMaxY2AxisValue;
        /// <summary>
        /// The o max z axis value
        /// </summary>
        private double oMaxZAxisValue;
        /// <summary>
        /// The o max z2 axis value
        /// </summary>
        private double oMaxZ2AxisValue;
        /// <summary>
        /// The o x axis range type
        /// </summary>
        private bool oXAxisRangeType;
        /// <summary>
        /// The o x2 axis range type
        /// </summary>
        private bool oX2AxisRangeType;
        /// <summary>
        /// The o y axis range type
        /// </summary>
        private bool oYAxisRangeType;
        /// <summary>
        /// The o y2 axis range type
        /// </summary>
        private bool oY2AxisRangeType;
        /// <summary>
        /// The o z axis range type
        /// </summary>
        private bool oZAxisRangeType;
        /// <summary>
        /// The o z2 axis range type
        /// </summary>
        private bool oZ2AxisRangeType;
        /// <summary>
        /// The o x axis reverse
        /// </summary>
        private bool oXAxisReverse;
        /// <summary>
        /// The o x2 axis reverse
        /// </summary>
        private bool oX2AxisReverse;
        /// <summary>
        /// The o y axis reverse
        /// </summary>
        private bool oYAxisReverse;
        /// <summary>
        /// The o y2 axis reverse
        /// </summary>
        private bool oY2AxisReverse;
        #endregion

        #endregion
        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDocument"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="parent">The parent.</param>
        public ChartDocument(string title, IDocument parent)
            : base(title, parent)
        {
            // Only this constructor marks the chart as a new template and builds the editor
            // panels. Charts created through the DID constructors get neither, and oDataSelection
            // stays null until DataSelection is assigned.
            IsNewTemplateChart = true;
            SetChartDefaultProperties();
            oDataSelection = new ChartDataSelection(this);

            // There is one editor panel per data area, in this fixed order: columns, rows,
            // background.
            oEditorPanels = new WidgetPanel[3];
            oEditorPanels[0] = new WidgetPanel(PanelType.Columns);
            oEditorPanels[1] = new WidgetPanel(PanelType.Rows);
            oEditorPanels[2] = new WidgetPanel(PanelType.Background);

            // These are set after SetChartDefaultProperties. They fire no property-changed event
            // while IsInitializing is true.
            IsInScopeHierarchy = true;
            ScopeBinding = Settings__Widgets__Chart.Instance.Default_ScopeBinding;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDocument"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ChartDocument(IDocument parent)
            : this(string.Empty, parent)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDocument"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="DID">The DID.</param>
        public ChartDocument(string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
            SetChartDefaultProperties();
            IsInScopeHierarchy = true;
            ScopeBinding = Settings__Widgets__Chart.Instance.Default_ScopeBinding;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDocument"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="did">The did.</param>
        public ChartDocument(IDocument parent, string did)
            : base(parent, did)
        {
            SetChartDefaultProperties();
            IsInScopeHierarchy = true;
            ScopeBinding = Settings__Widgets__Chart.Instance.Default_ScopeBinding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDocument"/> class.
        /// </summary>
        /// <param name="env">The env.</param>
        /// <param name="DID">The DID.</param>
        public ChartDocument(Environment env, string DID)
            : base(env, DID)
        {
            SetChartDefaultProperties();
            IsInScopeHierarchy = true;
            ScopeBinding = Settings__Widgets__Chart.Instance.Default_ScopeBinding;
        }
        #endregion

        #region internal Props

        /// <summary>
        /// Gets a value indicating whether [type requires two values].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [type requires two values]; otherwise, <c>false</c>.
        /// </value>
        internal bool TypeRequiresTwoValues
        {
            get
            {
                // Bubble and candlestick points carry more than one value each, which is why these
                // two types are singled out here.
                if (ChartElementType == (int)SeriesChartType.Bubble || ChartElementType == (int)SeriesChartType.CandleStick)
                    return true;
                return false;
            }
        }
        #endregion

        #region Public Props
        public IEnumerable<Series> InvisibleSeries
        {
            // Returns the cloned series that are not currently drawn, matched by name. With no
            // view, every clone counts as invisible. With no clone table, the result is empty.
            get
            {
                if (ClonedSeries == null)
                    return Enumerable.Empty<Series>();
                if (ChartElement == null)
                    return ClonedSeries.Values.OfType<Series>();
                // Distinct is applied before ToDictionary, because two series with the same name
                // would otherwise throw a duplicate-key exception.
                var visibleSeriesNames = ChartElement.Series.OfType<Series>().Select(s => s.Name).Distinct().ToDictionary(n =>n,n=>n);
                return ClonedSeries.Values.OfType<Series>().Where(s => !visibleSeriesNames.ContainsKey(s.Name));
            }
        }
        /// <summary>
        /// Gets or sets the cloned series.
        /// </summary>
        /// <value>The cloned series.</value>
        public Hashtable ClonedSeries
        {
            get { return (oClonedSeries); }
            set { oClonedSeries = value; }
        }
        /// <summary>
        /// Gets or sets the cloned series positions.
        /// </summary>
        /// <value>The cloned series positions.</value>
        internal Hashtable ClonedSeriesPositions
        {
            get { return (oClonedSeriesPositions); }
            set { oClonedSeriesPositions = value; }
        }
        /// <summary>
        /// Gets or sets the chart element.
        /// </summary>
        /// <value>The chart element.</value>
        internal ChartView ChartElement
        {
            get
            {
                return (oChartElement);
            }
            set
            {
                oChartElement = value;
            }

        }

        ///<summary>
        /// Gets or sets the serialization content.
        ///</summary>
        ///<value>The serialization content.</value>
        public StringBuilder SerializationContent
        {
            get
            {
                return oSerialiaztionContent;
            }
            internal set { oSerialiaztionContent = value; }
        }
        /// <summary>
        /// The o serialiaztion content
        /// </summary>
        private StringBuilder oSerialiaztionContent;

        /// <summary>
        /// Sets the type of the appearance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="makeDirty">if set to <c>true</c> [make dirty].</param>
        public override void SetAppearanceType(int value, bool makeDirty)
        {
            // The base class stores the appearance type first. The value is then also mapped to a
            // chart series type.
            base.SetAppearanceType(value, makeDirty);
            SetChartType((PrismChartTypes)value);
        }

        public int MaxBubbleSize
        {
            get { return (oMaxBubbleSize); }
            set { oMaxBubbleSize = value; }
        }

        public int MarkerSize
        {
            get { return (oMarkerSize); }
            set { oMarkerSize = value; }
        }
        public bool IsStandAlone
        {
            get { return (oIsStandAlone); }
            set { oIsStandAlone = value; }
        }
        public bool IsDummyData
        {
            get { return (oIsDummyData); }
            set { oIsDummyData = value; }
        }
        public int DataPointsOpacity
        {
            get
            {
                return (oDataPointsOpacity);
            }
            set
            {
                oDataPointsOpacity = value;
            }
        }
        /// <summary>
        /// The o should create groups
        /// </summary>
        private bool oShouldCreateGroups = false;
        /// <summary>
        /// Gets or sets a value indicating whether [should create groups].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [should create groups]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldCreateGroups
        {
            // The getter returns false whatever was assigned. The setter only updates the field,
            // which other code in this class also writes directly.
            get
            {
                return (false);
            }
            set
            {
                oShouldCreateGroups = value;
            }
        }
        /// <summary>
        /// Gets or sets the linked grid document.
        /// </summary>
        /// <value>The linked grid document.</value>
        public GridDocument LinkedGridDocument
        {
            get
            {
                return (oLinkedGridDocument);
            }
            // Swapping grids moves the BeforeClean handler from the old report to the new one.
            // This keeps the selection backed up before each clean without leaving a handler on a
            // report that is no longer used.
            set
            {                // Remove callback from old report
                if (oLinkedGridDocument != null && oLinkedGridDocument.Report != null)
                    oLinkedGridDocument.Report.BeforeClean -= HandleBeforeReportClean;

                oLinkedGridDocument = value;

                // A grid whose parent is this chart type is treated as owned by the chart, which
                // is what stand-alone means elsewhere. Dispose then removes that grid, and
                // refreshes go through the chart. This line reads value.Parent, so value must not
                // be null.
                if (oLinkedGridDocument.Parent is ChartDocument)
                    oIsStandAlone = true;
                else
                    oIsStandAlone = false;
                // The grid-source change is announced without undo. Setting the link is a side
                // effect of other actions, not a user step that can be undone on its own.
                var cmd = CreateContextCommand("ChartGridSourceModified") as ChartGridSourceModifiedCommand;
                cmd.SupportUndo = false;
                cmd.Execute(value);                // Add callback to new report

                if (value != null && value.Report != null)
                    value.Report.BeforeClean += HandleBeforeReportClean;

                if (value.Report != null && value.Report.ContainsMultipleFieldsPerDimension)
                {
                    ShouldCreateGroups = false;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [attached to grid].
        /// </summary>
        /// <value><c>true</c> if [attached to grid]; otherwise, <c>false</c>.</value>
        public bool AttachedToGrid
        {
            get { return (oAttachedToGrid); }
            set { oAttachedToGrid = value; }
        }
        /// <summary>
        /// Gets or sets the color of the area border.
        /// </summary>
        /// <value>The color of the area border.</value>
        public Color AreaBorderColor
        {
            get { return (oAreaBorderColor); }
            set { oAreaBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the area border style.
        /// </summary>
        /// <value>The area border style.</value>
        public PrismChartLineDrawStyle AreaBorderStyle
        {
            get { return (oAreaBorderStyle); }
            set { oAreaBorderStyle = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [show label as value].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show label as value]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLabelAsValue
        {
            get { return (oShowLabelAsValue); }
            set { oShowLabelAsValue = value; }
        }
        /// <summary>
        /// Gets or sets the type of the chart area gradient.
        /// </summary>
        /// <value>The type of the chart area gradient.</value>
        public PrismGradientType ChartAreaGradientType
        {
            get { return (oChartAreaGradientType); }
            set { oChartAreaGradientType = value; }
        }
        /// <summary>
        /// Gets or sets the chart area back gradient end color.
        /// </summary>
        /// <value>The chart area back gradient end color.</value>
        public Color ChartAreaBackGradientEndColor
        {
            get { return (oChartAreaBackGradientEndColor); }
            set { oChartAreaBackGradientEndColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the chart area back.
        /// </summary>
        /// <value>The color of the chart area back.</value>
        public Color ChartAreaBackColor
        {
            get { return (oChartAreaBackColor); }
            set { oChartAreaBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the type of the gradient.
        /// </summary>
        /// <value>The type of the gradient.</value>
        public int GradientType
        {
            get { return (oGradientType); }
            set { oGradientType = value; }
        }
        /// <summary>
        /// Gets or sets the back gradient end color.
        /// </summary>
        /// <value>The back gradient end color.</value>
        public Color BackGradientEndColor
        {
            get { return (oBackGradientEndColor); }
            set { oBackGradientEndColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the chart back.
        /// </summary>
        /// <value>The color of the chart back.</value>
        public Color ChartBackColor
        {
            get { return (oChartBackColor); }
            set { oChartBackColor = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is set.
        /// </summary>
        /// <value><c>true</c> if this instance is set; otherwise, <c>false</c>.</value>
        public bool IsSet
        {
            get { return (oIsSet); }
            set { oIsSet = value; }
        }
        /// <summary>
        /// Gets or sets the series border style.
        /// </summary>
        /// <value>The series border style.</value>
        public int SeriesBorderStyle
        {
            get { return (oSeriesBorderStyle); }
            set { oSeriesBorderStyle = value; }
        }
        /// <summary>
        /// Gets or sets the color of the series border.
        /// </summary>
        /// <value>The color of the series border.</value>
        public Color SeriesBorderColor
        {
            get { return (oSeriesBorderColor); }
            set { oSeriesBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the type of the series back gradient.
        /// </summary>
        /// <value>The type of the series back gradient.</value>
        public int SeriesBackGradientType
        {
            get { return (oSeriesBackGradientType); }
            set { oSeriesBackGradientType = value; }
        }
        /// <summary>
        /// Gets or sets the series back gradient end color.
        /// </summary>
        /// <value>The series back gradient end color.</value>
        public Color SeriesBackGradientEndColor
        {
            get { return (oSeriesBackGradientEndColor); }
            set { oSeriesBackGradientEndColor = value; }
        }
        /// <summary>
        /// Gets or sets the series back hatch style.
        /// </summary>
        /// <value>The series back hatch style.</value>
        public int SeriesBackHatchStyle
        {
            get { return (oSeriesBackHatchStyle); }
            set { oSeriesBackHatchStyle = value; }
        }
        /// <summary>
        /// Gets or sets the width of the series border.
        /// </summary>
        /// <value>The width of the series border.</value>
        public int SeriesBorderWidth
        {
            get { return (oSeriesBorderWidth); }
            set { oSeriesBorderWidth = value; }
        }
        /// <summary>
        /// Gets or sets the color of the series shadow.
        /// </summary>
        /// <value>The color of the series shadow.</value>
        public Color SeriesShadowColor
        {
            get { return (oSeriesShadowColor); }
            set { oSeriesShadowColor = value; }
        }
        /// <summary>
        /// Gets or sets the series shadow offset.
        /// </summary>
        /// <value>The series shadow offset.</value>
        public int SeriesShadowOffset
        {
            get { return (oSeriesShadowOffset); }
            set { oSeriesShadowOffset = value; }
        }
        /// <summary>
        /// Gets or sets the point depth.
        /// </summary>
        /// <value>The point depth.</value>
        public int PointDepth
        {
            get { return (oPointDepth); }
            set { oPointDepth = value; }
        }
        /// <summary>
        /// Gets or sets the width of the wall.
        /// </summary>
        /// <value>The width of the wall.</value>
        public int WallWidth
        {
            get { return (oWallWidth); }
            set { oWallWidth = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChartDocument"/> is clustered.
        /// </summary>
        /// <value><c>true</c> if clustered; otherwise, <c>false</c>.</value>
        public bool Clustered
        {
            get { return (oClustered); }
            set { oClustered = value; }
        }
        /// <summary>
        /// Gets or sets the series drawing style.
        /// </summary>
        /// <value>The series drawing style.</value>
        public string SeriesDrawingStyle
        {
            get { return (oSeriesDrawingStyle); }
            set { oSeriesDrawingStyle = value; }
        }
        /// <summary>
        /// Gets or sets the series pie drawing style.
        /// </summary>
        /// <value>The series pie drawing style.</value>
        public string SeriesPieDrawingStyle
        {
            get { return (oSeriesPieDrawingStyle); }
            set { oSeriesPieDrawingStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X angle.
        /// </summary>
        /// <value>The X angle.</value>
        public int XAngle
        {
            get { return (oXAngle); }
            set { oXAngle = value; }
        }
        /// <summary>
        /// Gets or sets the Y angle.
        /// </summary>
        /// <value>The Y angle.</value>
        public int YAngle
        {
            get { return (oYAngle); }
            set { oYAngle = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [right angle axes].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [right angle axes]; otherwise, <c>false</c>.
        /// </value>
        public bool RightAngleAxes
        {
            get { return (oRightAngleAxes); }
            set { oRightAngleAxes = value; }
        }
        /// <summary>
        /// Gets or sets the light style.
        /// </summary>
        /// <value>The light style.</value>
        public int LightStyle
        {
            get { return (oLightStyle); }
            set { oLightStyle = value; }
        }
        /// <summary>
        /// Gets or sets the perspective.
        /// </summary>
        /// <value>The perspective.</value>
        public int Perspective
        {
            get { return (oPerspective); }
            set { oPerspective = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [is3 D].
        /// </summary>
        /// <value><c>true</c> if [is3 D]; otherwise, <c>false</c>.</value>
        public bool Is3D
        {
            get { return (oIs3D); }
            set { oIs3D = value; }
        }
        /// <summary>
        /// Gets or sets the series names.
        /// </summary>
        /// <value>The series names.</value>
        public string[] SeriesNames
        {
            get { return (oChartSeriesNames); }
            set { oChartSeriesNames = value; }
        }
        /// <summary>
        /// Gets or sets the chart data.
        /// </summary>
        /// <value>The chart data.</value>
        public object ChartData
        {
            get { return (oChartData); }
            set { oChartData = value; }
        }
        /// <summary>
        /// Gets the environment.
        /// </summary>
        /// <value>The environment.</value>
        public Environment Environment
        {
            get { return (_env); }
        }
        /// <summary>
        /// Gets or sets the prism legend style.
        /// </summary>
        /// <value>The prism legend style.</value>
        public PrismLegendStyle PrismLegendStyle
        {
            get { return (oPrismLegendStyle); }
            set { oPrismLegendStyle = value; }
        }
        /// <summary>
        /// Gets or sets the legend alignment.
        /// </summary>
        /// <value>The legend alignment.</value>
        public StringAlignment LegendAlignment
        {
            get { return (oLegendAlignment); }
            set { oLegendAlignment = value; }
        }
        /// <summary>
        /// Gets or sets the legend style.
        /// </summary>
        /// <value>The legend style.</value>
        public LegendStyle LegendStyle
        {
            get { return (oLegendStyle); }
            set { oLegendStyle = value; }
        }
        /// <summary>
        /// Gets or sets the color of the legend font.
        /// </summary>
        /// <value>The color of the legend font.</value>
        public Color LegendFontColor
        {
            get { return (oLegendFontColor); }
            set { oLegendFontColor = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [dock inside chart area].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [dock inside chart area]; otherwise, <c>false</c>.
        /// </value>
        public bool DockInsideChartArea
        {
            get { return (oDockInsideChartArea); }
            set { oDockInsideChartArea = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [auto fit text].
        /// </summary>
        /// <value><c>true</c> if [auto fit text]; otherwise, <c>false</c>.</value>
        public bool AutoFitText
        {
            get { return (oAutoFitText); }
            set { oAutoFitText = value; }
        }
        /// <summary>
        /// Gets or sets the color of the legend border.
        /// </summary>
        /// <value>The color of the legend border.</value>
        public Color LegendBorderColor
        {
            get { return (oLegendBorderColor); }
            set { oLegendBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the legend border thickness.
        /// </summary>
        /// <value>The legend border thickness.</value>
        public int LegendBorderThickness
        {
            get { return (oLegendBorderThickness); }
            set
            {
                // A negative thickness is stored as 0.
                if (value < 0)
                {
                    oLegendBorderThickness = 0;
                    return;
                }
                oLegendBorderThickness = value;
            }
        }
        /// <summary>
        /// Gets or sets the legend border line draw style.
        /// </summary>
        /// <value>The legend border line draw style.</value>
        public PrismChartLineDrawStyle LegendBorderLineDrawStyle
        {
            get { return (oLegendBorderLineDrawStyle); }
            set { oLegendBorderLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the legend location.
        /// </summary>
        /// <value>The legend location.</value>
        public PrismChartLegendLocation LegendLocation
        {
            get { return (oLegendLocation); }
            set { oLegendLocation = value; }
        }
        /// <summary>
        /// Gets or sets the legend position.
        /// </summary>
        /// <value>The legend position.</value>
        public PointF LegendPosition
        {
            get { return (oLegendPosition); }
            set { oLegendPosition = value; }
        }
        /// <summary>
        /// Gets or sets the size of the legend.
        /// </summary>
        /// <value>The size of the legend.</value>
        public SizeF LegendSize
        {
            get { return oLegendSize; }
            set { oLegendSize = value; }
        }
        /// <summary>
        /// Gets or sets the legend span percentage.
        /// </summary>
        /// <value>The legend span percentage.</value>
        public int LegendSpanPercentage
        {
            get { return (oLegendSpanPercentage); }
            set
            {
                // A negative span does not become 0. It falls back to 20 percent.
                if (value < 0)
                {
                    oLegendSpanPercentage = 20;
                    return;
                }
                oLegendSpanPercentage = value;
            }
        }
        /// <summary>
        /// Gets or sets the legend margins bottom.
        /// </summary>
        /// <value>The legend margins bottom.</value>
        public int LegendMarginsBottom
        {
            get { return (oLegendMarginsBottom); }
            set
            {
                // Values below -1 are raised to -1, so -1 is the smallest margin that can be
                // stored.
                if (value < -1)
                {
                    oLegendMarginsBottom = -1;
                    return;
                }
                oLegendMarginsBottom = value;
            }
        }
        /// <summary>
        /// Gets or sets the legend margins top.
        /// </summary>
        /// <value>The legend margins top.</value>
        public int LegendMarginsTop
        {
            get { return (oLegendMarginsTop); }
            set
            {
                if (value < -1)
                {
                    oLegendMarginsTop = -1;
                    return;
                }
                oLegendMarginsTop = value;
            }
        }

        /// <summary>
        /// Gets or sets the legend margins left.
        /// </summary>
        /// <value>The legend margins left.</value>
        public int LegendMarginsLeft
        {
            get { return (oLegendMarginsLeft); }
            set
            {
                if (value < -1)
                {
                    oLegendMarginsLeft = -1;
                    return;
                }
                oLegendMarginsLeft = value;
            }
        }
        /// <summary>
        /// Gets or sets the legend margins right.
        /// </summary>
        /// <value>The legend margins right.</value>
        public int LegendMarginsRight
        {
            get { return (oLegendMarginsRight); }
            set
            {
                if (value < -1)
                {
                    oLegendMarginsRight = -1;
                    return;
                }
                oLegendMarginsRight = value;
            }
        }
        /// <summary>
        /// Gets or sets the top title.
        /// </summary>
        /// <value>The top title.</value>
        public string TopTitle
        {
            get { return (oTopTitle); }
            set { oTopTitle = value; }
        }
        /// <summary>
        /// Gets or sets the bottom title.
        /// </summary>
        /// <value>The bottom title.</value>
        public string BottomTitle
        {
            get { return (oBottomTitle); }
            set { oBottomTitle = value; }
        }
        /// <summary>
        /// Gets or sets the left title.
        /// </summary>
        /// <value>The left title.</value>
        public string LeftTitle
        {
            get { return (oLeftTitle); }
            set { oLeftTitle = value; }
        }
        /// <summary>
        /// Gets or sets the right title.
        /// </summary>
        /// <value>The right title.</value>
        public string RightTitle
        {
            get { return (oRightTitle); }
            set { oRightTitle = value; }
        }
        /// <summary>
        /// Gets or sets the legend values.
        /// </summary>
        /// <value>The legend values.</value>
        public string[] LegendValues
        {
            get { return (oLegendValues); }
            set { oLegendValues = value; }
        }
        /// <summary>
        /// Gets the series colors.
        /// </summary>
        /// <value>The series colors.</value>
        public ColorCollection SeriesColors
        {
            get { return (oSeriesColors); }
        }
        /// <summary>
        /// Gets or sets the color scheme.
        /// </summary>
        /// <value>The color scheme.</value>
        public PrismChartColorPalette ColorScheme
        {
            get { return (oColorScheme); }
            set { oColorScheme = value; }
        }
        /// <summary>
        /// Gets or sets the legend colors.
        /// </summary>
        /// <value>The legend colors.</value>
        public Color[] LegendColors
        {
            get { return (oLegendColors); }
            set { oLegendColors = value; }
        }
        /// <summary>
        /// Gets or sets the color of the legend back.
        /// </summary>
        /// <value>The color of the legend back.</value>
        public Color LegendBackColor
        {
            get { return (oLegendBackColor); }
            set { oLegendBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis color.
        /// </summary>
        /// <value>The Z axis color.</value>
        public Color ZAxisColor
        {
            get { return (oZAxisColor); }
            set { oZAxisColor = value; }
        }
        /// <summary>
        /// Gets or sets the X axis color.
        /// </summary>
        /// <value>The X axis color.</value>
        public Color XAxisColor
        {
            get { return (oXAxisColor); }
            set { oXAxisColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y axis.
        /// </summary>
        /// <value>The color of the Y axis.</value>
        public Color YAxisColor
        {
            get { return (oYAxisColor); }
            set { oYAxisColor = value; }
        }
        ///<summary>
        /// Gets or sets the Z2 axis color.
        ///</summary>
        ///<value>The Z2 axis color.</value>
        public Color Z2AxisColor
        {
            get { return (oZ2AxisColor); }
            set { oZ2AxisColor = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis color.
        /// </summary>
        /// <value>The X2 axis color.</value>
        public Color X2AxisColor
        {
            get { return (oX2AxisColor); }
            set { oX2AxisColor = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis color.
        /// </summary>
        /// <value>The Y2 axis color.</value>
        public Color Y2AxisColor
        {
            get { return (oY2AxisColor); }
            set { oY2AxisColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Z axis font.
        /// </summary>
        /// <value>The color of the Z axis font.</value>
        public Color ZAxisFontColor
        {
            get { return (oZAxisFontColor); }
            set { oZAxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X axis font.
        /// </summary>
        /// <value>The color of the X axis font.</value>
        public Color XAxisFontColor
        {
            get { return (oXAxisFontColor); }
            set { oXAxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y axis font.
        /// </summary>
        /// <value>The color of the Y axis font.</value>
        public Color YAxisFontColor
        {
            get { return (oYAxisFontColor); }
            set { oYAxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Z2 axis font.
        /// </summary>
        /// <value>The color of the Z2 axis font.</value>
        public Color Z2AxisFontColor
        {
            get { return (oZ2AxisFontColor); }
            set { oZ2AxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X2 axis font.
        /// </summary>
        /// <value>The color of the X2 axis font.</value>
        public Color X2AxisFontColor
        {
            get { return (oX2AxisFontColor); }
            set { oX2AxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y2 axis font.
        /// </summary>
        /// <value>The color of the Y2 axis font.</value>
        public Color Y2AxisFontColor
        {
            get { return (oY2AxisFontColor); }
            set { oY2AxisFontColor = value; }
        }
        /// <summary>
        /// Gets or sets the top title font.
        /// </summary>
        /// <value>The top title font.</value>
        public Font TopTitleFont
        {
            get { return (oTopTitleFont); }
            set { oTopTitleFont = value; }
        }
        /// <summary>
        /// Gets or sets the bottom title font.
        /// </summary>
        /// <value>The bottom title font.</value>
        public Font BottomTitleFont
        {
            get { return (oBottomTitleFont); }
            set { oBottomTitleFont = value; }
        }
        /// <summary>
        /// Gets or sets the left title font.
        /// </summary>
        /// <value>The left title font.</value>
        public Font LeftTitleFont
        {
            get { return (oLeftTitleFont); }
            set { oLeftTitleFont = value; }
        }
        /// <summary>
        /// Gets or sets the right title font.
        /// </summary>
        /// <value>The right title font.</value>
        public Font RightTitleFont
        {
            get { return (oRightTitleFont); }
            set { oRightTitleFont = value; }
        }
        /// <summary>
        /// Gets or sets the legend font.
        /// </summary>
        /// <value>The legend font.</value>
        public Font LegendFont
        {
            get { return (oLegendFont); }
            set { oLegendFont = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis font.
        /// </summary>
        /// <value>The Y axis font.</value>
        public Font YAxisFont
        {
            get { return (oYAxisFont); }
            set { oYAxisFont = value; }
        }
        /// <summary>
        /// Gets or sets the X axis font.
        /// </summary>
        /// <value>The X axis font.</value>
        public Font XAxisFont
        {
            get { return (oXAxisFont); }
            set { oXAxisFont = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis font.
        /// </summary>
        /// <value>The Z axis font.</value>
        public Font ZAxisFont
        {
            get { return (oZAxisFont); }
            set { oZAxisFont = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis font.
        /// </summary>
        /// <value>The Y2 axis font.</value>
        public Font Y2AxisFont
        {
            get { return (oY2AxisFont); }
            set { oY2AxisFont = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis font.
        /// </summary>
        /// <value>The X2 axis font.</value>
        public Font X2AxisFont
        {
            get { return (oX2AxisFont); }
            set { oX2AxisFont = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis font.
        /// </summary>
        /// <value>The Z2 axis font.</value>
        public Font Z2AxisFont
        {
            get { return (oZ2AxisFont); }
            set { oZ2AxisFont = value; }
        }
        /// <summary>
        /// Handles the before report clean.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleBeforeReportClean(object sender, EventArgs e)
        {
            // Runs just before the grid's report is cleaned. The current selection is saved first,
            // so it can be restored once the report has been rebuilt.
            if (SelectionOrientation == SelectionOrientation.Data || DataSelection.HasSelection)
                DataSelection.BackupSelection(false);
        }
        /// <summary>
        /// Gets or sets the grid ID.
        /// </summary>
        /// <value>The grid ID.</value>
        public string GridID
        {
            get { return (oGridID); }
            set { oGridID = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [squeeze data].
        /// </summary>
        /// <value><c>true</c> if [squeeze data]; otherwise, <c>false</c>.</value>
        public bool SqueezeData
        {
            get { return oSqueezeData; }
            set { oSqueezeData = value; }
        }
        /// <summary>
        /// Gets or sets the type of the chart element.
        /// </summary>
        /// <value>The type of the chart element.</value>
        public int ChartElementType
        {
            get { return (oChartType); }
            set { oChartType = value; }
        }
        /// <summary>
        /// Gets or sets the color of the chart.
        /// </summary>
        /// <value>The color of the chart.</value>
        public PrismChartColorPalette ChartColorModel
        {
            get { return (oChartColorModelStyle); }
            set { oChartColorModelStyle = value; }
        }
        /// <summary>
        /// Gets or sets the color scale.
        /// </summary>
        /// <value>The color scale.</value>
        public PrismChartColorScaling ChartColorScaling
        {
            get { return (oChartColorScaling); }
            set { oChartColorScaling = value; }
        }
        /// <summary>
        /// Sets the element data
        /// </summary>
        /// <param name="data">The data.</param>
        public override void SetElementData(object data)
        {
        }
        /// <summary>
        /// Gets or sets a value indicating whether [legend visible].
        /// </summary>
        /// <value><c>true</c> if [legend visible]; otherwise, <c>false</c>.</value>
        public bool LegendVisible
        {
            get { return (oLegendVisible); }
            set { oLegendVisible = value; }
        }
        /// <summary>
        /// Gets or sets the X axis visible.
        /// </summary>
        /// <value>The X axis visible.</value>
        public PrismChartAxisEnabled XAxisVisible
        {
            get { return (oXAxisVisible); }
            set { oXAxisVisible = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis visible.
        /// </summary>
        /// <value>The Y axis visible.</value>
        public PrismChartAxisEnabled YAxisVisible
        {
            get { return (oYAxisVisible); }
            set { oYAxisVisible = value; }
        }

        /// <summary>
        /// Gets or sets the Z axis visible.
        /// </summary>
        /// <value>The Z axis visible.</value>
        public PrismChartAxisEnabled ZAxisVisible
        {
            get { return (oZAxisVisible); }
            set { oZAxisVisible = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis visible.
        /// </summary>
        /// <value>The X2 axis visible.</value>
        public PrismChartAxisEnabled X2AxisVisible
        {
            get { return (oX2AxisVisible); }
            set { oX2AxisVisible = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis visible.
        /// </summary>
        /// <value>The Y2 axis visible.</value>
        public PrismChartAxisEnabled Y2AxisVisible
        {
            get { return (oY2AxisVisible); }
            set { oY2AxisVisible = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis visible.
        /// </summary>
        /// <value>The Z2 axis visible.</value>
        public PrismChartAxisEnabled Z2AxisVisible
        {
            get { return (oZ2AxisVisible); }
            set { oZ2AxisVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X axis labels visible].
        /// </summary>
        /// <value><c>true</c> if [X axis labels visible]; otherwise, <c>false</c>.</value>
        public bool XAxisLabelsVisible
        {
            get { return (oXAxisLabelsVisible); }
            set { oXAxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Ya xis labels visible].
        /// </summary>
        /// <value><c>true</c> if [Ya xis labels visible]; otherwise, <c>false</c>.</value>
        public bool YAxisLabelsVisible
        {
            get { return (oYAxisLabelsVisible); }
            set { oYAxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Za xis labels visible].
        /// </summary>
        /// <value><c>true</c> if [Za xis labels visible]; otherwise, <c>false</c>.</value>
        public bool ZAxisLabelsVisible
        {
            get { return (oZAxisLabelsVisible); }
            set { oZAxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X2 axis labels visible].
        /// </summary>
        /// <value><c>true</c> if [X2 axis labels visible]; otherwise, <c>false</c>.</value>
        public bool X2AxisLabelsVisible
        {
            get { return (oX2AxisLabelsVisible); }
            set { oX2AxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y2 axis labels visible].
        /// </summary>
        /// <value><c>true</c> if [Y2 axis labels visible]; otherwise, <c>false</c>.</value>
        public bool Y2AxisLabelsVisible
        {
            get { return (oY2AxisLabelsVisible); }
            set { oY2AxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z2 axis labels visible].
        /// </summary>
        /// <value><c>true</c> if [Z2 axis labels visible]; otherwise, <c>false</c>.</value>
        public bool Z2AxisLabelsVisible
        {
            get { return (oZ2AxisLabelsVisible); }
            set { oZ2AxisLabelsVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [X axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool XAxisMinorGridLinesVisible
        {
            get { return (oXAxisMinorGridLinesVisible); }
            set { oXAxisMinorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Y axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool YAxisMinorGridLinesVisible
        {
            get { return (oYAxisMinorGridLinesVisible); }
            set { oYAxisMinorGridLinesVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Z axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Z axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ZAxisMinorGridLinesVisible
        {
            get { return (oZAxisMinorGridLinesVisible); }
            set { oZAxisMinorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X2 axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [X2 axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool X2AxisMinorGridLinesVisible
        {
            get { return (oX2AxisMinorGridLinesVisible); }
            set { oX2AxisMinorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y2 axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Y2 axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool Y2AxisMinorGridLinesVisible
        {
            get { return (oY2AxisMinorGridLinesVisible); }
            set { oY2AxisMinorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z2 axis minor grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Z2 axis minor grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool Z2AxisMinorGridLinesVisible
        {
            get { return (oZ2AxisMinorGridLinesVisible); }
            set { oZ2AxisMinorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [X axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool XAxisMajorGridLinesVisible
        {
            get { return (oXAxisMajorGridLinesVisible); }
            set { oXAxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Y axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool YAxisMajorGridLinesVisible
        {
            get { return (oYAxisMajorGridLinesVisible); }
            set { oYAxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Z axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ZAxisMajorGridLinesVisible
        {
            get { return (oZAxisMajorGridLinesVisible); }
            set { oZAxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X2 axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [X2 axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool X2AxisMajorGridLinesVisible
        {
            get { return (oX2AxisMajorGridLinesVisible); }
            set { oX2AxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y2 axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Y2 axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool Y2AxisMajorGridLinesVisible
        {
            get { return (oY2AxisMajorGridLinesVisible); }
            set { oY2AxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z2 axis major grid lines visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [Z2 axis major grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool Z2AxisMajorGridLinesVisible
        {
            get { return (oZ2AxisMajorGridLinesVisible); }
            set { oZ2AxisMajorGridLinesVisible = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X axis minor grid lines.
        /// </summary>
        /// <value>The color of the X axis minor grid lines.</value>
        public Color XAxisMinorGridLinesColor
        {
            get { return (oXAxisMinorGridLinesColor); }
            set { oXAxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y axis minor grid lines.
        /// </summary>
        /// <value>The color of the Y axis minor grid lines.</value>
        public Color YAxisMinorGridLinesColors
        {
            get { return (oYAxisMinorGridLinesColor); }
            set { oYAxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Z axis minor grid lines.
        /// </summary>
        /// <value>The color of the Z axis minor grid lines.</value>
        public Color ZAxisMinorGridLinesColor
        {
            get { return (oZAxisMinorGridLinesColor); }
            set { oZAxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X2 axis minor grid lines.
        /// </summary>
        /// <value>The color of the X2 axis minor grid lines.</value>
        public Color X2AxisMinorGridLinesColor
        {
            get { return (oX2AxisMinorGridLinesColor); }
            set { oX2AxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y2 axis minor grid lines.
        /// </summary>
        /// <value>The color of the Y2 axis minor grid lines.</value>
        public Color Y2AxisMinorGridLinesColor
        {
            get { return (oY2AxisMinorGridLinesColor); }
            set { oY2AxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Z2 axis minor grid lines.
        /// </summary>
        /// <value>The color of the Z2 axis minor grid lines.</value>
        public Color Z2AxisMinorGridLinesColor
        {
            get { return (oZ2AxisMinorGridLinesColor); }
            set { oZ2AxisMinorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X axis major grid lines.
        /// </summary>
        /// <value>The color of the X axis major grid lines.</value>
        public Color XAxisMajorGridLinesColor
        {
            get { return (oXAxisMajorGridLinesColor); }
            set { oXAxisMajorGridLinesColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the Y axis major grid lines.
        /// </summary>
        /// <value>The color of the Y axis major grid lines.</value>
        public Color YAxisMajorGridLinesColor
        {
            get { return (oYAxisMajorGridLinesColor); }
            set { oYAxisMajorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Z axis major grid lines.
        /// </summary>
        /// <value>The color of the Z axis major grid lines.</value>
        public Color ZAxisMajorGridLinesColor
        {
            get { return (oZAxisMajorGridLinesColor); }
            set { oZAxisMajorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the X2 axis major grid lines.
        /// </summary>
        /// <value>The color of the X2 axis major grid lines.</value>
        public Color X2AxisMajorGridLinesColor
        {
            get { return (oX2AxisMajorGridLinesColor); }
            set { oX2AxisMajorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the color of the Y2 axis major grid lines.
        /// </summary>
        /// <value>The color of the Y2 axis major grid lines.</value>
        public Color Y2AxisMajorGridLinesColor
        {
            get { return (oY2AxisMajorGridLinesColor); }
            set { oY2AxisMajorGridLinesColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the Z2 axis major grid lines.
        /// </summary>
        /// <value>The color of the Z2 axis major grid lines.</value>
        public Color Z2AxisMajorGridLinesColor
        {
            get { return (oZ2AxisMajorGridLinesColor); }
            set { oZ2AxisMajorGridLinesColor = value; }
        }
        /// <summary>
        /// Gets or sets the X axis minor grid lines thickness.
        /// </summary>
        /// <value>The X axis minor grid lines thickness.</value>
        public int XAxisMinorGridLinesThickness
        {
            get { return (oXAxisMinorGridLinesThickness); }
            set { oXAxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Ya xis minor grid lines thickness s.
        /// </summary>
        /// <value>The Ya xis minor grid lines thickness s.</value>
        public int YAxisMinorGridLinesThicknesss
        {
            get { return (oYAxisMinorGridLinesThickness); }
            set { oYAxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis minor grid lines thickness.
        /// </summary>
        /// <value>The Z axis minor grid lines thickness.</value>
        public int ZAxisMinorGridLinesThickness
        {
            get { return (oZAxisMinorGridLinesThickness); }
            set { oZAxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis minor grid lines thickness.
        /// </summary>
        /// <value>The X2 axis minor grid lines thickness.</value>
        public int X2AxisMinorGridLinesThickness
        {
            get { return (oX2AxisMinorGridLinesThickness); }
            set { oX2AxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis minor grid lines thickness.
        /// </summary>
        /// <value>The Y2 axis minor grid lines thickness.</value>
        public int Y2AxisMinorGridLinesThickness
        {
            get { return (oY2AxisMinorGridLinesThickness); }
            set { oY2AxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis minor grid lines thickness.
        /// </summary>
        /// <value>The Z2 axis minor grid lines thickness.</value>
        public int Z2AxisMinorGridLinesThickness
        {
            get { return (oZ2AxisMinorGridLinesThickness); }
            set { oZ2AxisMinorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the X axis major grid lines thickness.
        /// </summary>
        /// <value>The X axis major grid lines thickness.</value>
        public int XAxisMajorGridLinesThickness
        {
            get { return (oXAxisMajorGridLinesThickness); }
            set { oXAxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis major grid lines thickness.
        /// </summary>
        /// <value>The Y axis major grid lines thickness.</value>
        public int YAxisMajorGridLinesThickness
        {
            get { return (oYAxisMajorGridLinesThickness); }
            set { oYAxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis major grid lines thickness.
        /// </summary>
        /// <value>The Z axis major grid lines thickness.</value>
        public int ZAxisMajorGridLinesThickness
        {
            get { return (oZAxisMajorGridLinesThickness); }
            set { oZAxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis major grid lines thickness.
        /// </summary>
        /// <value>The X2 axis major grid lines thickness.</value>
        public int X2AxisMajorGridLinesThickness
        {
            get { return (oX2AxisMajorGridLinesThickness); }
            set { oX2AxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis major grid lines thickness.
        /// </summary>
        /// <value>The Y2 axis major grid lines thickness.</value>
        public int Y2AxisMajorGridLinesThickness
        {
            get { return (oY2AxisMajorGridLinesThickness); }
            set { oY2AxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis major grid lines thickness.
        /// </summary>
        /// <value>The Z2 axis major grid lines thickness.</value>
        public int Z2AxisMajorGridLinesThickness
        {
            get { return (oZ2AxisMajorGridLinesThickness); }
            set { oZ2AxisMajorGridLinesThickness = value; }
        }
        /// <summary>
        /// Gets or sets the X axis thickness.
        /// </summary>
        /// <value>The X axis thickness.</value>
        public int XAxisThickness
        {
            get { return (oXAxisThickness); }
            set { oXAxisThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis thickness.
        /// </summary>
        /// <value>The Y axis thickness.</value>
        public int YAxisThickness
        {
            get { return (oYAxisThickness); }
            set { oYAxisThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis thickness.
        /// </summary>
        /// <value>The Z axis thickness.</value>
        public int ZAxisThickness
        {
            get { return (oZAxisThickness); }
            set { oZAxisThickness = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis thickness.
        /// </summary>
        /// <value>The X2 axis thickness.</value>
        public int X2AxisThickness
        {
            get { return (oX2AxisThickness); }
            set { oX2AxisThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis thickness.
        /// </summary>
        /// <value>The Y2 axis thickness.</value>
        public int Y2AxisThickness
        {
            get { return (oY2AxisThickness); }
            set { oY2AxisThickness = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis thickness.
        /// </summary>
        /// <value>The Z2 axis thickness.</value>
        public int Z2AxisThickness
        {
            get { return (oZ2AxisThickness); }
            set { oZ2AxisThickness = value; }
        }

        /// <summary>
        /// Gets or sets the X axis line draw style.
        /// </summary>
        /// <value>The X axis line draw style.</value>
        public int XAxisLineDrawStyle
        {
            get { return (oXAxisLineDrawStyle); }
            set { oXAxisLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis line draw style.
        /// </summary>
        /// <value>The X2 axis line draw style.</value>
        public int X2AxisLineDrawStyle
        {
            get { return (oX2AxisLineDrawStyle); }
            set { oX2AxisLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis line draw style.
        /// </summary>
        /// <value>The Y axis line draw style.</value>
        public int YAxisLineDrawStyle
        {
            get { return (oYAxisLineDrawStyle); }
            set { oYAxisLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis line draw style.
        /// </summary>
        /// <value>The Y2 axis line draw style.</value>
        public int Y2AxisLineDrawStyle
        {
            get { return (oY2AxisLineDrawStyle); }
            set { oY2AxisLineDrawStyle = value; }
        }

        /// <summary>
        /// Gets or sets the Z axis line draw style.
        /// </summary>
        /// <value>The Z axis line draw style.</value>
        public int ZAxisLineDrawStyle
        {
            get { return (oZAxisLineDrawStyle); }
            set { oZAxisLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis line draw style.
        /// </summary>
        /// <value>The Z2 axis line draw style.</value>
        public int Z2AxisLineDrawStyle
        {
            get { return (oZ2AxisLineDrawStyle); }
            set { oZ2AxisLineDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X axis line cap style.
        /// </summary>
        /// <value>The X axis line cap style.</value>
        public PrismChartLineCapStyle XAxisLineCapStyle
        {
            get { return (oXAxisLineCapStyle); }
            set { oXAxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis line cap style.
        /// </summary>
        /// <value>The X2 axis line cap style.</value>
        public PrismChartLineCapStyle X2AxisLineCapStyle
        {
            get { return (oX2AxisLineCapStyle); }
            set { oX2AxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis line cap style.
        /// </summary>
        /// <value>The Y axis line cap style.</value>
        public PrismChartLineCapStyle YAxisLineCapStyle
        {
            get { return (oYAxisLineCapStyle); }
            set { oYAxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis line cap style.
        /// </summary>
        /// <value>The Y2 axis line cap style.</value>
        public PrismChartLineCapStyle Y2AxisLineCapStyle
        {
            get { return (oY2AxisLineCapStyle); }
            set { oY2AxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Z axis line cap style.
        /// </summary>
        /// <value>The Z axis line cap style.</value>
        public PrismChartLineCapStyle ZAxisLineCapStyle
        {
            get { return (oZAxisLineCapStyle); }
            set { oZAxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Z2 axis line cap style.
        /// </summary>
        /// <value>The Z2 axis line cap style.</value>
        public PrismChartLineCapStyle Z2AxisLineCapStyle
        {
            get { return (oZ2AxisLineCapStyle); }
            set { oZ2AxisLineCapStyle = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X axis reverse].
        /// </summary>
        /// <value><c>true</c> if [X axis reverse]; otherwise, <c>false</c>.</value>
        public bool XAxisReverse
        {
            get { return (oXAxisReverse); }
            set { oXAxisReverse = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X2 axis reverse].
        /// </summary>
        /// <value><c>true</c> if [X2 axis reverse]; otherwise, <c>false</c>.</value>
        public bool X2AxisReverse
        {
            get { return (oX2AxisReverse); }
            set { oX2AxisReverse = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y axis reverse].
        /// </summary>
        /// <value><c>true</c> if [Y axis reverse]; otherwise, <c>false</c>.</value>
        public bool YAxisReverse
        {
            get { return (oYAxisReverse); }
            set { oYAxisReverse = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y2 axis reverse].
        /// </summary>
        /// <value><c>true</c> if [Y2 axis reverse]; otherwise, <c>false</c>.</value>
        public bool Y2AxisReverse
        {
            get { return (oY2AxisReverse); }
            set { oY2AxisReverse = value; }
        }
        /// <summary>
        /// Gets or sets the min X axis value.
        /// </summary>
        /// <value>The min X axis value.</value>
        public double MinXAxisValue
        {
            get { return (oMinXAxisValue); }
            set { oMinXAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the min X2 axis value.
        /// </summary>
        /// <value>The min X2 axis value.</value>
        public double MinX2AxisValue
        {
            get { return (oMinX2AxisValue); }
            set { oMinX2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the min Y axis value.
        /// </summary>
        /// <value>The min Y axis value.</value>
        public double MinYAxisValue
        {
            get { return (oMinYAxisValue); }
            set { oMinYAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the min Y2 axis value.
        /// </summary>
        /// <value>The min Y2 axis value.</value>
        public double MinY2AxisValue
        {
            get { return (oMinY2AxisValue); }
            set { oMinY2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the min Z axis value.
        /// </summary>
        /// <value>The min Z axis value.</value>
        public double MinZAxisValue
        {
            get { return (oMinZAxisValue); }
            set { oMinZAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the min Z2 axis value.
        /// </summary>
        /// <value>The min Z2 axis value.</value>
        public double MinZ2AxisValue
        {
            get { return (oMinZ2AxisValue); }
            set { oMinZ2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max X axis value.
        /// </summary>
        /// <value>The max X axis value.</value>
        public double MaxXAxisValue
        {
            get { return (oMaxXAxisValue); }
            set { oMaxXAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max X2 axis value.
        /// </summary>
        /// <value>The max X2 axis value.</value>
        public double MaxX2AxisValue
        {
            get { return (oMaxX2AxisValue); }
            set { oMaxX2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max Y axis value.
        /// </summary>
        /// <value>The max Y axis value.</value>
        public double MaxYAxisValue
        {
            get { return (oMaxYAxisValue); }
            set { oMaxYAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max Y2 axis value.
        /// </summary>
        /// <value>The max Y2 axis value.</value>
        public double MaxY2AxisValue
        {
            get { return (oMaxY2AxisValue); }
            set { oMaxY2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max Z axis value.
        /// </summary>
        /// <value>The max Z axis value.</value>
        public double MaxZAxisValue
        {
            get { return (oMaxZAxisValue); }
            set { oMaxZAxisValue = value; }
        }
        /// <summary>
        /// Gets or sets the max Z2 axis value.
        /// </summary>
        /// <value>The max Z2 axis value.</value>
        public double MaxZ2AxisValue
        {
            get { return (oMaxZ2AxisValue); }
            set { oMaxZ2AxisValue = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X axis range type].
        /// </summary>
        /// <value><c>true</c> if [X axis range type]; otherwise, <c>false</c>.</value>
        public bool XAxisRangeType
        {
            get { return (oXAxisRangeType); }
            set { oXAxisRangeType = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [X2 axis range type].
        /// </summary>
        /// <value><c>true</c> if [X2 axis range type]; otherwise, <c>false</c>.</value>
        public bool X2AxisRangeType
        {
            get { return (oX2AxisRangeType); }
            set { oX2AxisRangeType = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y axis range type].
        /// </summary>
        /// <value><c>true</c> if [Y axis range type]; otherwise, <c>false</c>.</value>
        public bool YAxisRangeType
        {
            get { return (oYAxisRangeType); }
            set { oYAxisRangeType = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Y2 axis range type].
        /// </summary>
        /// <value><c>true</c> if [Y2 axis range type]; otherwise, <c>false</c>.</value>
        public bool Y2AxisRangeType
        {
            get { return (oY2AxisRangeType); }
            set { oY2AxisRangeType = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z axis range type].
        /// </summary>
        /// <value><c>true</c> if [Z axis range type]; otherwise, <c>false</c>.</value>
        public bool ZAxisRangeType
        {
            get { return (oZAxisRangeType); }
            set { oZAxisRangeType = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [Z2 axis range type].
        /// </summary>
        /// <value><c>true</c> if [Z2 axis range type]; otherwise, <c>false</c>.</value>
        public bool Z2AxisRangeType
        {
            get { return (oZ2AxisRangeType); }
            set { oZ2AxisRangeType = value; }
        }

        /// <summary>
        /// Gets or sets the X axis major grid lines draw style.
        /// </summary>
        /// <value>The X axis major grid lines draw style.</value>
        public int XAxisMajorGridLinesDrawStyle
        {
            get { return (oXAxisMajorGridLinesDrawStyle); }
            set { oXAxisMajorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis major grid lines draw style.
        /// </summary>
        /// <value>The X2 axis major grid lines draw style.</value>
        public int X2AxisMajorGridLinesDrawStyle
        {
            get { return (oX2AxisMajorGridLinesDrawStyle); }
            set { oX2AxisMajorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis major grid lines draw style.
        /// </summary>
        /// <value>The Y axis major grid lines draw style.</value>
        public int YAxisMajorGridLinesDrawStyle
        {
            get { return (oYAxisMajorGridLinesDrawStyle); }
            set { oYAxisMajorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis major grid lines draw style.
        /// </summary>
        /// <value>The Y2 axis major grid lines draw style.</value>
        public int Y2AxisMajorGridLinesDrawStyle
        {
            get { return (oY2AxisMajorGridLinesDrawStyle); }
            set { oY2AxisMajorGridLinesDrawStyle = value; }
        }

        /// <summary>
        /// Gets or sets the X axis minor grid lines draw style.
        /// </summary>
        /// <value>The X axis minor grid lines draw style.</value>
        public int XAxisMinorGridLinesDrawStyle
        {
            get { return (oXAxisMinorGridLinesDrawStyle); }
            set { oXAxisMinorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis minor grid lines draw style.
        /// </summary>
        /// <value>The X2 axis minor grid lines draw style.</value>
        public int X2AxisMinorGridLinesDrawStyle
        {
            get { return (oX2AxisMinorGridLinesDrawStyle); }
            set { oX2AxisMinorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis minor grid lines draw style.
        /// </summary>
        /// <value>The Y axis minor grid lines draw style.</value>
        public int YAxisMinorGridLinesDrawStyle
        {
            get { return (oYAxisMinorGridLinesDrawStyle); }
            set { oYAxisMinorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis minor grid lines draw style.
        /// </summary>
        /// <value>The Y2 axis minor grid lines draw style.</value>
        public int Y2AxisMinorGridLinesDrawStyle
        {
            get { return (oY2AxisMinorGridLinesDrawStyle); }
            set { oY2AxisMinorGridLinesDrawStyle = value; }
        }
        /// <summary>
        /// Gets or sets the X axis major grid line interval.
        /// </summary>
        /// <value>The X axis major grid line interval.</value>
        public double XAxisMajorGridLineInterval
        {
            get { return (oXAxisMajorGridLineInterval); }
            set { oXAxisMajorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis major grid line interval.
        /// </summary>
        /// <value>The X2 axis major grid line interval.</value>
        public double X2AxisMajorGridLineInterval
        {
            get { return (oX2AxisMajorGridLineInterval); }
            set { oX2AxisMajorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis major grid line interval.
        /// </summary>
        /// <value>The Y axis major grid line interval.</value>
        public double YAxisMajorGridLineInterval
        {
            get { return (oYAxisMajorGridLineInterval); }
            set { oYAxisMajorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis major grid line interval.
        /// </summary>
        /// <value>The Y2 axis major grid line interval.</value>
        public double Y2AxisMajorGridLineInterval
        {
            get { return (oY2AxisMajorGridLineInterval); }
            set { oY2AxisMajorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the X axis minor grid line interval.
        /// </summary>
        /// <value>The X axis minor grid line interval.</value>
        public double XAxisMinorGridLineInterval
        {
            get { return (oXAxisMinorGridLineInterval); }
            set { oXAxisMinorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the X2 axis minor grid line interval.
        /// </summary>
        /// <value>The X2 axis minor grid line interval.</value>
        public double X2AxisMinorGridLineInterval
        {
            get { return (oX2AxisMinorGridLineInterval); }
            set { oX2AxisMinorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the Y axis minor grid line interval.
        /// </summary>
        /// <value>The Y axis minor grid line interval.</value>
        public double YAxisMinorGridLineInterval
        {
            get { return (oYAxisMinorGridLineInterval); }
            set { oYAxisMinorGridLineInterval = value; }
        }
        /// <summary>
        /// Gets or sets the Y2 axis minor grid line interval.
        /// </summary>
        /// <value>The Y2 axis minor grid line interval.</value>
        public double Y2AxisMinorGridLineInterval
        {
            get { return (oY2AxisMinorGridLineInterval); }
            set { oY2AxisMinorGridLineInterval = value; }
        }

        /// <summary>
        /// Gets the chart settings.
        /// </summary>
        internal static ChartSettings Settings
        {
            // The settings are fetched from the settings manager each time under the key
            // "IS_ChartSettings". Nothing is cached here.
            get { return ApplicationInstance.Instance.SettingsManager.GetSettings<ChartSettings>(PrismEnvironmentType.Presentation, "IS_ChartSettings"); }
        }

        /// <summary>
        /// Callback for the grid instance created event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DocumentEventArgs"/> instance containing the event data.</param>
        public void GridCreated(object sender, DocumentEventArgs args)
        {
            // Linking the created grid runs the full setter, which moves the event handler and
            // sets the stand-alone state. The document must be a GridDocument, because a null
            // result throws in the setter.
            LinkedGridDocument = args.Document as GridDocument;
        }
        /// <summary>
        /// Sets the type of the chart.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetChartType(PrismChartTypes type)
        {
            // Grouping is cleared first, and only the Bar and StackedLine cases turn it back on.
            oShouldCreateGroups = false;
            switch (type)
            {
                case PrismChartTypes.Pie:
                    ChartElementType = (int)SeriesChartType.Area;
                    break;
                case PrismChartTypes.Bar:
                    ChartElementType = (int)SeriesChartType.Bar;
                    oShouldCreateGroups = true;
                    break;
                case PrismChartTypes.StackedLine:
                    ChartElementType = (int)SeriesChartType.Column;
                    oShouldCreateGroups = true;
                    break;
                case PrismChartTypes.Column:
                case PrismChartTypes.FunnelHeight:
                case PrismChartTypes.FunnelArea:
                case PrismChartTypes.FunnelWeight:
                    ChartElementType = (int)SeriesChartType.Line;
                    break;
                case PrismChartTypes.Doughnut:
                    ChartElementType = (int)SeriesChartType.Pie;
                    // Cases that set an angle or depth also change the 3D view settings, not only
                    // the series type.
                    oXAngle = 45;
                    oPointDepth = 100;
                    break;
                case PrismChartTypes.ComparisonPoint:
                    // Comparison charts use 15-point markers, three times the default of 5.
                    MarkerSize = 15;
                    ChartElementType = (int)SeriesChartType.Point;
                    break;
                case PrismChartTypes.ComparisonBubble:
                    MarkerSize = 15;
                    ChartElementType = (int)SeriesChartType.Bubble;
                    break;
                case PrismChartTypes.Spline:
                    ChartElementType = (int)SeriesChartType.StackedColumn100;
                    break;
                case PrismChartTypes.Stock:
                    ChartElementType = (int)SeriesChartType.StackedColumn;
                    break;
                case PrismChartTypes.BarPyramid:
                    ChartElementType = (int)SeriesChartType.StackedArea;
                    break;
                case PrismChartTypes.BarFunnel:
                    ChartElementType = (int)SeriesChartType.StackedArea100;
                    break;
                case PrismChartTypes.StackedBar:
                    ChartElementType = (int)SeriesChartType.StackedBar;
                    break;
                case PrismChartTypes.StackedBarColumn:
                    ChartElementType = (int)SeriesChartType.StackedBar100;
                    break;
                case PrismChartTypes.Radar:
                    oXAngle = 45;
                    ChartElementType = (int)SeriesChartType.Doughnut;
                    break;
                case PrismChartTypes.Area:
                    ChartElementType = (int)SeriesChartType.Spline;
                    break;
                case PrismChartTypes.SplineArea:
                    ChartElementType = (int)SeriesChartType.SplineArea;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the color of the context.
        /// </summary>
        /// <param name="color">The color.</param>
        public void SetContextColor(Color color)
        {
        }
        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="oNewProperties">The o new properties.</param>
        public void SetProperties(HybridDictionary oNewProperties)
        {
            // Property names come from the dictionary keys and are looked up by reflection. An
            // unknown key makes GetProperty return null, and the next line then throws.
            IDictionaryEnumerator oPropertyList = oNewProperties.GetEnumerator();

            while (oPropertyList.MoveNext())
            {
                PropertyInfo oCurrent = this.GetType().GetProperty(oPropertyList.Key.ToString());
                // Values arrive as strings and are converted according to the property's type.
                // Properties of any other type, such as PointF or arrays, are silently skipped.
                if (oCurrent.PropertyType.Equals(typeof(string)))
                {
                    oCurrent.SetValue(this, oPropertyList.Value.ToString(), null);
                }
                else if (oCurrent.PropertyType.Equals(typeof(bool)))
                {
                    // Convert.ToBoolean accepts only "True" or "False" here, in any case. Other
                    // text throws a FormatException.
                    oCurrent.SetValue(this, Convert.ToBoolean(oPropertyList.Value.ToString()), null);
                }
                else if (oCurrent.PropertyType.Equals(typeof(int)))
                {
                    oCurrent.SetValue(this, Convert.ToInt32(oPropertyList.Value.ToString()), null);
                }
                else if (oCurrent.PropertyType.Equals(typeof(double)))
                {
                    oCurrent.SetValue(this, Convert.ToDouble(oPropertyList.Value.ToString()), null);
                }
                else if (oCurrent.PropertyType.Equals(typeof(Font)))
                {
                    // Fonts and colours are read back through the same text helpers used when
                    // properties are stored.
                    oCurrent.SetValue(this, CommonFunctions.GetFontFromReader(oPropertyList.Value.ToString()), null);
                }
                else if (oCurrent.PropertyType.Equals(typeof(Color)))
                {
                    oCurrent.SetValue(this, CommonFunctions.GetColorFromReader(oPropertyList.Value.ToString()), null);
                }
                else if (oCurrent.PropertyType.IsEnum)
                {
                    // Enum.Parse accepts a member name or a number. An unknown name throws.
                    oCurrent.SetValue(this, Enum.Parse(oCurrent.PropertyType, oPropertyList.Value.ToString()), null);
                }
            }
        }
        /// <summary>
        /// Sets the chart default properties.
        /// </summary>
        internal void SetChartDefaultProperties()
        {
            IsAutoUpdateEnabled = true;
            Is3D = false;
            ShowLabelAsValue = false;
            oShouldCreateGroups = true;
            oChartColorModelStyle = PrismChartColorPalette.Prism;
            oChartAreaBackColor = Color.Transparent;

            oFlipState = false;
            oSqueezeData = false;

            oTopTitle = string.Empty;
            oBottomTitle = string.Empty;
            oLeftTitle = string.Empty;
            oRightTitle = string.Empty;

            var font = GdiFontService.GetFont("Tahoma", 8.0f, FontStyle.Regular);
            // One Tahoma 8-point font instance is shared by every title, legend and axis.
            // Replacing it on one element affects only that field's reference.
            oLegendFont = oTopTitleFont = oBottomTitleFont = oLeftTitleFont = oRightTitleFont = font;
            oYAxisFont = oXAxisFont = oZAxisFont = oY2AxisFont = oX2AxisFont = oZ2AxisFont = font;

            oDataPointsOpacity = 200;

            oLegendBackColor = Color.White;
            oChartBackColor = Color.Transparent;
            oBackGradientEndColor = Color.Transparent;

            oY2AxisColor = oX2AxisColor = oZ2AxisColor = oYAxisColor = oXAxisColor = oZAxisColor = Theme.WhiteTheme_DefaultBorder;
            oYAxisFontColor = oXAxisFontColor = oZAxisFontColor = oY2AxisFontColor = oX2AxisFontColor = oZ2AxisFontColor = Theme.WhiteTheme_DefaultForeground;

            oYAxisMajorGridLinesColor = oXAxisMajorGridLinesColor = oZAxisMajorGridLinesColor = oY2AxisMajorGridLinesColor = oX2AxisMajorGridLinesColor = oZ2AxisMajorGridLinesColor = Theme.WhiteTheme_DefaultBorder;
            oY2AxisMinorGridLinesColor = oX2AxisMinorGridLinesColor = oZ2AxisMinorGridLinesColor = oYAxisMinorGridLinesColor = oXAxisMinorGridLinesColor = oZAxisMinorGridLinesColor = Color.FromArgb(242, 242, 242);

            // This sets the axis line style to Dot. Line 3446 later sets the same styles to Solid,
            // and that later value is the one that stays.
            oYAxisLineDrawStyle = oY2AxisLineDrawStyle = oXAxisLineDrawStyle = oX2AxisLineDrawStyle = (int)ChartDashStyle.Dot;
            // The major and minor grid lines use Dot, overriding the field initializers, where X is Solid.
            oYAxisMajorGridLinesDrawStyle = oY2AxisMajorGridLinesDrawStyle = oXAxisMajorGridLinesDrawStyle = oX2AxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Dot;
            oYAxisMinorGridLinesDrawStyle = oY2AxisMinorGridLinesDrawStyle = oXAxisMinorGridLinesDrawStyle = oX2AxisMinorGridLinesDrawStyle = (int)ChartDashStyle.Dot;
            oYAxisMajorGridLinesThickness = oXAxisMajorGridLinesThickness = oZAxisMajorGridLinesThickness = oY2AxisMajorGridLinesThickness = oX2AxisMajorGridLinesThickness = oZ2AxisMajorGridLinesThickness = oY2AxisMinorGridLinesThickness = oX2AxisMinorGridLinesThickness = oZ2AxisMinorGridLinesThickness = oYAxisMinorGridLinesThickness = oXAxisMinorGridLinesThickness = oZAxisMinorGridLinesThickness = oYAxisThickness = oXAxisThickness = oZAxisThickness = oY2AxisThickness = oX2AxisThickness = oZ2AxisThickness = 1;

            oGridID = "";

            oYAxisVisible = oXAxisVisible = PrismChartAxisEnabled.Auto;

            oXAxisLabelsVisible = oXAxisMajorGridLinesVisible = true;
            oXAxisMinorGridLinesVisible = false;

            oYAxisLabelsVisible = oYAxisMajorGridLinesVisible = true;
            oYAxisMinorGridLinesVisible = false;

            oY2AxisMajorGridLinesVisible = false;

            //legend margins

            oLegendMarginsBottom = oLegendMarginsTop = oLegendMarginsLeft = oLegendMarginsRight = -1;
            oLegendSpanPercentage = 15;
            oLegendLocation = PrismChartLegendLocation.Bottom;
            oDockInsideChartArea = true;
            oLegendBorderLineDrawStyle = PrismChartLineDrawStyle.NoLine;
            oLegendBorderColor = Color.LightGray;
            oLegendFontColor = Color.Black;
            oLegendBorderThickness = 1;

            oY2AxisMajorGridLinesDrawStyle = oYAxisMajorGridLinesDrawStyle = oXAxisMajorGridLinesDrawStyle = (int)ChartDashStyle.Dot;
            // These replace the NaN defaults from the field initializers. Major lines every 20
            // units and minor lines every 5 give four minor steps per major step.
            XAxisMajorGridLineInterval = 20;
            YAxisMajorGridLineInterval = 20;
            X2AxisMajorGridLineInterval = 20;
            Y2AxisMajorGridLineInterval = 20;
            XAxisMinorGridLineInterval = 5;
            YAxisMinorGridLineInterval = 5;
            X2AxisMinorGridLineInterval = 5;
            Y2AxisMinorGridLineInterval = 5;

            XAxisLineDrawStyle = X2AxisLineDrawStyle = YAxisLineDrawStyle = Y2AxisLineDrawStyle = (int)ChartDashStyle.Solid;
            XAxisThickness = X2AxisThickness = 1;
            YAxisThickness = Y2AxisThickness = 1;

            // NaN is kept here as the "not set" value for the axis range. Only the Y2 minimum is
            // pinned to 0, below.
            oMaxXAxisValue = double.NaN;
            oMaxX2AxisValue = double.NaN;
            oMaxYAxisValue = double.NaN;
            oMaxY2AxisValue = double.NaN;

            oMinXAxisValue = double.NaN;
            oMinX2AxisValue = double.NaN;
            oMinYAxisValue = double.NaN;

            oMinY2AxisValue = 0;

            // oIs3D was set to false just above, so this block does not run during default setup.
            // It takes effect only if that earlier assignment changes.
            if (oIs3D)
            {
                if (ChartElementType == (int)SeriesChartType.Bar ||
                    ChartElementType == (int)SeriesChartType.Column)
                {
                    //By default set Y angle for bar charts
                    oXAngle = 0;
                    oYAngle = 1;
                }
                else if (ChartElementType == (int)SeriesChartType.Doughnut ||
                    ChartElementType == (int)SeriesChartType.Pie)
                {
                    // Pies and doughnuts are tilted 45 degrees on X with full point depth. Labels
                    // show values, and the legend sits outside the chart area.
                    oXAngle = 45;
                    oYAngle = 0;
                    oPointDepth = 100;
                    oWallWidth = 10;

                    oDockInsideChartArea = false;
                    oShowLabelAsValue = true;
                }
                else
                {
                    oXAngle = 0;
                    oYAngle = 1;
                }
            }
        }
        /// <summary>
        /// Saves all properties.
        /// </summary>
        public void SaveAllProperties()
        {
        }
        /// <summary>
        /// Loads the chart properties.
        /// </summary>
        public void LoadChartProperties()
        {
        }
        /// <summary>
        /// Sets the type.
        /// </summary>
        /// <param name="type">The type.</param>
        internal void SetType(int type)
        {
            // This stores the raw series type number. Unlike SetChartType, it does not map the
            // value or touch the 3D settings.
            oChartType = type;
        }
        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public override void SetParent(ContextDocument parent)
        {
            base.SetParent(parent);

            // A chart that shares its grid must sit in the same parent as that grid. When the
            // chart is moved elsewhere, it takes its own copy of the grid so it does not keep
            // pointing at a widget in another container. Stand-alone charts already own their grid
            // and are skipped.
            if (!IsStandAlone && LinkedGridDocument != null && parent != (ContextDocument)LinkedGridDocument.Parent)
            {   // Document is standalone, get out
                oLinkedGridDocument_DocumentRemoved(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Disposes this object
        /// </summary>
        public override void Dispose()
        {
            // A stand-alone chart owns its grid, so the grid is removed from the running document
            // table together with the chart.
            if (IsStandAlone && null != oLinkedGridDocument)
            {
                _env.RDT.RemoveDocument(oLinkedGridDocument);
            }

            // The grid data that was stored under the "ChartGridData" key is dropped, but only
            // while the grid is still registered. A grid removed just above is skipped.
            if (null != oLinkedGridDocument && null != oLinkedGridDocument.Report &&
                GetEnvironment().RDT.ContainsDocument(oLinkedGridDocument.DID))
            {
                oLinkedGridDocument.Report.RemoveGridData("ChartGridData");
            }

            base.Dispose();
        }
        /// <summary>
        /// Handle command on before execution
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public override void OnCommandBeforeExecution(ICommand source, CommandBeforeExecutionArgs e)
        {
            base.OnCommandBeforeExecution(source, e);

            // The formatting selection is reset to an empty point before a customize window opens,
            // so the window starts without a leftover target. This assumes the view is a
            // ChartView.
            if (source is OpenChartCustomizeWindowCommand || source is OpenChartCustomizeAxisWindowCommand)
                (View as ChartView).UpdateFormattingSelection(Point.Empty);
        }
        /// <summary>
        /// Handle command on execution finished for the given <see cref="ICommand"/>
        /// </summary>
        /// <param name="source">The source of the command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Update the GridPanel attached to the chart
            if (source is BeginUpdateCommand || source is EndUpdateCommand)
            {
                // The branch order matters. Begin and End updates are caught here first, so the
                // later BeginUpdateCommand and EndUpdateCommand branches, which lock and unlock
                // the report, are never reached for these commands.
                if (source is EndUpdateCommand)
                    CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
                else if (source is BeginUpdateCommand) // Backup data selection before applying any updates on the grid
                    DataSelection.BackupSelection(false);

                if (null != LinkedGridDocument)
                    LinkedGridDocument.CreateContextCommand(source.Name).Execute();
            }
            else if (source is BatchUpdateWidgetDataCommand)
            {
                // Update the GridPanel attached to the chart
                var editCmd = LinkedGridDocument.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
                editCmd.DataChanged = (source as BatchUpdateWidgetDataCommand).DataChanged;
                editCmd.SupportUndo = false;
                editCmd.Execute((source as BatchUpdateWidgetDataCommand).Panels, (source as BatchUpdateWidgetDataCommand).NewDatasourceDID);

                // The refresh runs without UI and without a metadata update, and is marked as a
                // data-source update, so the chart redraws from the grid's new data.
                var refreshCmd = CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                refreshCmd.SupportUI = false;
                refreshCmd.SupportUndo = false;
                refreshCmd.UpdatePrismMetadata = false;
                refreshCmd.IsUpdatingDatasource = true;
                refreshCmd.Execute();
            }
            else if (source is EditChartDataCommand)
            {
            }
            else if (source is SetChildrenInContextCommand)
            {
                var setChild = source as SetChildrenInContextCommand;
                // A context change that names only this chart's header is ignored, so selecting
                // the header does not also pull the grid into context.
                if(setChild.DocumentsIDInContext.Length == 1 && setChild.DocumentsIDInContext[0].Equals(Header.DID))
                    return;
                // oExcute guards against re-entry. Executing SetChildrenInContext below finishes a
                // command of the same type, which calls back into this method. The flag stops that
                // inner call from issuing the command again and looping.
                if (oExcute)
                {
                    oExcute = false;
                    SetChildrenInContextCommand defCmd = (SetChildrenInContextCommand)CreateContextCommand("SetChildrenInContext");
                    // The linked grid is put into context with the chart, so commands aimed at the
                    // context also reach the grid. This line assumes LinkedGridDocument is set.
                    defCmd.SetDocumentIDInContext(LinkedGridDocument.DID);
                    defCmd.Execute();
                    oExcute = true;
                }
            }
            else if (source is PropertiesChangedCommand || source is AddNewChartDataCommand)
            {
            }
            else if (source is UpdateWidgetDataCommand)
            {
                // Update the GridPanel attached to the chart
                UpdateWidgetDataCommand editCmd = LinkedGridDocument.CreateContextCommand("UpdateWidgetData") as UpdateWidgetDataCommand;
                editCmd.SupportUndo = false;
                // The two-argument call replaces an existing item. The one-argument call only
                // supplies the new item.
                if ((source as UpdateWidgetDataCommand).ExistDataItem != null)
                    editCmd.Execute((source as UpdateWidgetDataCommand).DataItem,
                        (source as UpdateWidgetDataCommand).ExistDataItem);
                else
                    editCmd.Execute((source as UpdateWidgetDataCommand).DataItem);
            }
            else if (source is RefreshCommand)
            {
                // A stand-alone chart's grid belongs to the chart and is refreshed through it.
                // Only a shared grid is refreshed directly here.
                if (!IsStandAlone)
                    LinkedGridDocument.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
            else if (source is BeginUpdateCommand)
                LinkedGridDocument.Report.LockForExecution();
            else if (source is EndUpdateCommand)
                LinkedGridDocument.Report.UnlockAfterExecution();
            else if (source is RemoveElementsCommand)
            {
                var removeCommand = source as RemoveElementsCommand;

                // The chart takes its own copy of the grid only when the grid is removed and the
                // chart itself survives the same command. If both go together, there is nothing to
                // preserve.
                if (null != LinkedGridDocument && removeCommand.IsRemoved(LinkedGridDocument.DID) &&
                    !removeCommand.IsRemoved(DID))
                {
                    this.oLinkedGridDocument_DocumentRemoved(this, EventArgs.Empty);
                }
            }

            // The base handler runs last, after the grid has already been kept in step.
            base.OnCommandExecutionFinished(source, e);
        }
        /// <summary>
        /// Gets the panel from editor panel.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private ReportPanel GetPanelFromEditorPanel(Views.WidgetDataEditor.WidgetEditorDataItem item)
        {
            // The first report panel whose direction matches the item type is returned. Columns
            // match Column, Rows match Row, and Background matches Page. The result is null when
            // nothing matches.
            for (var i = 0; i < LinkedGridDocument.Report.Layout.Body.Panels.Count; i++)
            {
                var panel = LinkedGridDocument.Report.Layout.Body.Panels[i] as ReportPanel;

                if (item.Type == PanelType.Columns && panel.Direction == LayoutDirection.horizontal)
                {
                    return panel;
                }
                if (item.Type == PanelType.Rows && panel.Direction == LayoutDirection.vertical)
                {
                    return panel;
                }
                if (item.Type == PanelType.Background && panel.Direction == LayoutDirection.none)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the available slicer.
        /// </summary>
        /// <param name="colSlicers">The col slicers.</param>
        /// <param name="rowSlicers">The row slicers.</param>
        /// <param name="backgroundSlicers">The background slicers.</param>
        /// <returns></returns>
        private ISlicer FindAvailableSlicer(ISlicer[] colSlicers, ISlicer[] rowSlicers, ISlicer[] backgroundSlicers)
        {
            // The preference order is rows, then columns, then background, and the first slicer of
            // the first non-empty array is chosen. All arrays must be non-null. The result is null
            // when all are empty.
            if (rowSlicers.Length > 0)
            {
                return rowSlicers[0];
            }
            if (colSlicers.Length > 0)
            {
                return colSlicers[0];
            }
            if (backgroundSlicers.Length > 0)
            {
                return backgroundSlicers[0];
            }

            return null;
        }
        /// <summary>
        /// Activates the context
        /// </summary>
        public override void ActivateContext()
        {
            // A chart that is activated without a grid is given a new pivot grid parented to
            // itself, which makes it stand-alone through the LinkedGridDocument setter. The grid
            // exists before the base activation runs.
            if (LinkedGridDocument == null)
            {
                LinkedGridDocument = new PivotDocument("Grid", this);
            }

            // The base activation runs before ContextGained is raised, so listeners see the chart
            // already active.
            base.ActivateContext();
            if (ContextGained != null)
            {
                ContextGained();
            }
        }
        /// <summary>
        /// Deactivates the context
        /// </summary>
        public override void DeactivateContext()
        {
            // Deactivation completes before ContextLost is raised.
            base.DeactivateContext();
            if (ContextLost != null)
            {
                ContextLost();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [in query error state].
        /// </summary>
        /// <value><c>true</c> if [in query error state]; otherwise, <c>false</c>.</value>
        public bool InQueryErrorState
        {
            get
            {
                return (oIsInQueryErrorState);
            }
            set
            {
                oIsInQueryErrorState = value;
            }
        }

        private bool oIsNullViewUpdated;
        /// <summary>
        /// Gets or sets a value indicating whether [is null view updated].
        /// </summary>
        /// <value><c>true</c> if [is null view updated]; otherwise, <c>false</c>.</value>
        internal bool IsNullViewUpdated
        {
            get { return (oIsNullViewUpdated); }
            set { oIsNullViewUpdated = value; }
        }
        /// <summary>
        /// Updates the queriable.
        /// </summary>
        /// <param name="queryResult">The query result.</param>
        /// <param name="result">The result.</param>
        public void UpdateQueriable(IIntelliQuery queryResult, QueryResult result)
        {
            // update the IntelliQuery of the GridPanel
            if (IsStandAlone)
            {
                LinkedGridDocument.UpdateQueriable(queryResult, result);
            }

            // ChartView is lazily loaded, so if it is null it means that it has not been loaded yet.
            // Once it is loaded, this dirty flag will be used to refresh the query against the chart view
            if (View == null)
                IsNullViewUpdated = true;
        }
        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <value>The query.</value>
        public virtual IQuery Query
        {
            get
            {
                // The chart has no query of its own and returns its grid's query. This getter
                // throws when no grid is linked.
                return LinkedGridDocument.Query;
            }
        }
        /// <summary>
        /// Applies the background color.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        protected internal override void ApplyBackgroundColor(ChangeBackColorCommand cmd)
        {
            // The background colour goes into the theme's ODEdit body entry, not into a chart
            // colour field.
            Theme[ThemeBodyColorDefs.ODEdit].MainColor = cmd.NewColor;
        }
        /// <summary>
        /// Gets the attached properties.
        /// </summary>
        public PropertyBag AttachedProperties
        {
            get
            {
                // Lazy initialization of property bag
                if(_attachedProperties== null)
                {
                    _attachedProperties = new PropertyBag();
                }
                return _attachedProperties;
            }
        }

        /// <summary>
        /// Gets the linked widgets available on a intelliapp
        /// </summary>
        /// <value>The linked widget.</value>
        public IWidget LinkedWidget
        {
            // The linked widget is the grid, and it may be null.
            get { return LinkedGridDocument; }
        }

        /// <summary>
        /// the datasourceDID for the widget , can be accessed
        /// </summary>
        /// <value>The data source DID.</value>
        public string DataSourceDID
        {
            get
            {
                // Data-source details are taken from the grid. Without a grid, the getter returns
                // null and the setter does nothing.
                if (oLinkedGridDocument != null)
                    return oLinkedGridDocument.DataSourceDID;

                return null;
            }
            set
            {
                if (oLinkedGridDocument != null)
                    oLinkedGridDocument.DataSourceDID = value;
            }
        }

        /// <summary>
        /// Removes all the widget inputs of the specified dimension and <see cref="PanelType"/>.
        /// </summary>
        /// <param name="dims">The <see cref="DimensionDictionary"/> containing all the dimensions to change.</param>
        /// <param name="axis">The <see cref="PanelType"/> of the dimension, e.g. Rows, Columns, Background, Series.</param>
        public void RemoveInputs(DimensionDictionary dims, PanelType axis)
        {
            // With no grid, this returns without doing anything. The same applies to UpdateInput.
            // GetDimensions and Panels return null in that case.
            if (LinkedGridDocument == null)
            {
                return;
            }

            LinkedGridDocument.RemoveInputs(dims, axis);
        }

        /// <summary>
        /// Adds a new input or updates it if it already exists, in the specified dimension and <see cref="PanelType"/>.
        /// </summary>
        /// <param name="v">The <see cref="IntelliValue"/> to add or update.</param>
        /// <param name="axis">The <see cref="PanelType"/> of the dimension, e.g. Rows, Columns, Background, Series.</param>
        public void UpdateInput(IntelliValue v, PanelType axis)
        {
            if (LinkedGridDocument == null)
            {
                return;
            }

            LinkedGridDocument.UpdateInput(v, axis);
        }

        /// <summary>
        /// Returns a <see cref="DimensionDictionary"/> of all the dimensions from the current axis in the widget layout.
        /// </summary>
        /// <param name="axis">The <see cref="PanelType"/> of the dimensions, e.g. Rows, Columns, Background, Series.</param>
        /// <returns></returns>
        public DimensionDictionary GetDimensions(PanelType axis)
        {
            if (LinkedGridDocument == null)
            {
                return null;
            }

            return LinkedGridDocument.GetDimensions(axis);
        }

        /// <summary>
        /// Gets or sets the panels.
        /// </summary>
        /// <value>The panels.</value>
        public WidgetPanel[] Panels
        {
            get
            {
                if (LinkedGridDocument == null)
                {
                    return null;
                }

                WidgetPanel[] panels = LinkedGridDocument.Panels;

                // The panels are the grid's own objects. The captions and flags set below change
                // the grid's panels in place.
                int length = LinkedGridDocument.Panels.Length;

                // Created!
                bool created = true;

                for (int index = 0; index < length; index++)
                {
                    WidgetPanel panel = panels[index];
                    switch (panel.Type)
                    {
                        case PanelType.Columns:
                            // created is always true, so the column (axis) panel may always be
                            // empty.
                            panel.CanBeEmpty = created;
                            // The chart names the grid's panels after their chart roles: Columns
                            // become "Axis" and Rows become "Series".
                            panel.HeaderCaption = "Axis";
                            break;
                        case PanelType.Rows:
                            panel.HeaderCaption = "Series";
                            break;
                        case PanelType.Background:
                            panel.HeaderCaption = "Background";
                            break;
                    }
                }

                return panels;
            }
            set
            {
                // Assigning panels passes them straight to the grid. This throws when no grid is
                // linked.
                LinkedGridDocument.Panels = value;
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public IAnalyticalPanel Container
        {
            get
            {
                // This is null when the parent is not an analytical panel.
                return Parent as IAnalyticalPanel;
            }
        }

        #region IDatasourceConsumer Members

        /// <summary>
        /// Gets a data source document.
        /// </summary>
        /// <value>The data source document.</value>
        public DataSourceDocument DataSourceDocument
        {
            get
            {
                if (oLinkedGridDocument != null)
                    return oLinkedGridDocument.DataSourceDocument;

                return null;
            }
        }

        /// <summary>
        /// Marks whether a context is enabled and may be edited.
        /// </summary>
        public bool Enabled
        {
            // The chart is enabled only while a grid is linked and that grid is enabled.
            get { return oLinkedGridDocument != null && oLinkedGridDocument.Enabled; }
            set { if (oLinkedGridDocument != null) oLinkedGridDocument.Enabled = value; }
        }

        /// <summary>
        /// Gets an enumerator that enumerates all assignable objects.
        /// </summary>
        /// <value>The assignables enumerator.</value>
        public IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                if (oLinkedGridDocument != null)
                    return oLinkedGridDocument.AssignablesEnumerator;
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Gets the body color defs.
        /// </summary>
        /// <value>The body color defs.</value>
        public override ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                return ThemeBodyColorDefs.ODEdit | base.BodyColorDefs;
            }
        }

        /// <summary>
        /// Gets the border defs.
        /// </summary>
        /// <value>The border defs.</value>
        public override ThemeBorderDefs BorderDefs
        {
            get
            {
                return ThemeBorderDefs.Appearance | base.BorderDefs;
            }
        }

        /// <summary>
        /// Handles the DocumentRemoved event of the oLinkedGridDocument control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void oLinkedGridDocument_DocumentRemoved(object sender, EventArgs e)
        {
            // serialize the grid document
            PivotDocumentWriter writer = new PivotDocumentWriter(DID, (PivotDocument)oLinkedGridDocument);
            // History is neither written nor read back, so the copy starts with no undo trail of
            // its own.
            writer.ShouldSerializeHistory = false;
            GridDocumentReader reader = new GridDocumentReader(DID, _env, this);
            reader.IsDeserializeHistory = false;
            // A new DID stops the copy from clashing with the grid it was made from, which may
            // still be registered.
            reader.CreateNewDID = true;
            // deserialize it again
            string xml = writer.Serialize();
            reader.CreateDocument(xml);
            
            PivotDocument newGridDocument = reader.ObjectToRead as PivotDocument;

            // The copy is executed before it is linked, so the chart has results to draw as soon
            // as the link is made. Setting LinkedGridDocument also moves the BeforeClean handler
            // onto this report.
            newGridDocument.Report.Execute(false);
            LinkedGridDocument = newGridDocument;
        }
        #region IDatasourceConsumer Members

        /// <summary>
        /// Gets or sets the data source DID.
        /// </summary>
        /// <value>The data source DID.</value>
        string IDatasourceConsumer.DataSourceDID
        {
            get
            {
                // The explicit interface member forwards to the grid through the property, just as
                // the public DataSourceDID does.
                if (LinkedGridDocument != null)
                    return LinkedGridDocument.DataSourceDID;

                return null;
            }
            set
            {
                if (LinkedGridDocument != null)
                    LinkedGridDocument.DataSourceDID = value;
            }
        }

        #endregion

        #region CommandListener


        public virtual void CommandExecutionFinished_CopyWidgetDataToClipboard(CopyWidgetDataToClipboard command, CommandEventArgs e)
        {
            // Clipboard copy is handled by the grid, because that is where the chart's data lives.
            // With no grid, nothing is copied.
            if (LinkedGridDocument == null)
                return;

            LinkedGridDocument.CommandExecutionFinished_CopyWidgetDataToClipboard(command, e);
        }

        #endregion

        #region IPrismMetadataOwner Members
        /// <summary>
        /// Updates the metadata.
        /// </summary>
        /// <param name="args">The args.</param>
        public void UpdateMetadata(MetadataUpdateArgs args)
        {
            // The grid is updated first, and then the widget-metadata-changed command runs even
            // when no grid is linked.
            if (LinkedGridDocument != null)
                LinkedGridDocument.UpdateMetadata(args);

           this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto update enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is auto update enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoUpdateEnabled { get; set; }

        #endregion

        #region ISelectionWidget Members

        /// <summary>
        /// Sets the selection
        /// </summary>
        /// <param name="source">The source for the selection change</param>
        /// <param name="value">The value for the selection. must be of the same type as the <see cref="SelectionType"/></param>
        /// <param name="updateOutgoingWidgets">Specifies whether the function will refresh widgets that depend on this one.</param>
        /// <param name="updateScopeHierarchy">Refresh scope hierarchy based on the result of the selection..</param>
        /// <param name="refresh">Specifies whether to force refresh the widget itself.</param>
        /// <returns>
        /// True if updated
        /// </returns>
        public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // Only tuple values are accepted, and only while the chart is in Data orientation.
            // Every other case reports no change.
            if (SelectionOrientation != SelectionOrientation.Data || value == null || !value.IsTuple)
                return false;
            // Each set in the tuple gives one group of members to select, one group per dimension.
            var result = DataSelection.SetSelection(from Set s in value.ValueAsTuple select s.Members);
            if (result)
            {
                // On a change, the chart redraws, the widgets that depend on it are refreshed
                // through the query manager, and the document is marked dirty. The same order is
                // used when clearing.
                CreateContextCommand("Element_Refresh").Execute();
                Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
                IsDirty = true;
            }
            return result;
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        /// <param name="source">The source for the selection change</param>
        /// <param name="updateOutgoingWidgets">Specifies whether to refresh the widgets that depend on this one.</param>
        /// <param name="updateScopeHierarchy">Refresh scope hierarchy based on the result of the selection..</param>
        /// <param name="refresh">Specifies whether to force refresh the widget itself.</param>
        /// <returns>
        /// True if updated
        /// </returns>
        public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (SelectionOrientation != SelectionOrientation.Data)
                return false;
            // Clearing an empty selection reports no change and triggers no refresh.
            if (!oDataSelection.HasSelection)
                return false;
            oDataSelection.ClearSelection(false);
            CreateContextCommand("Element_Refresh").Execute();
            Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            IsDirty = true;
            return true;
        }
        /// <summary>
        /// Gets the type of the value owned by the implementor of this interface.
        /// </summary>
        /// <value>The type of the selection.</value>
        /// <remarks>
        /// To see the <see cref="IntelliValue"/> kinds this method may return, look at the static functions defined in <see cref="CommandParameterExtensions"/>.
        /// None means it is always unselectable.</remarks>
        public IntelliValueType SelectionType
        {
            // a data selection is a tuple - collection of sets, each set is by one dimension:
            // for selecting a point data in a pie chart:                    (Categories)
            // for selecting a marker in a 3d bar chart for an Y selection:  (Values, ...ScopeDimension..., Categories)
            // for selecting a marker in a 3d bar chart for an X selection:  (Categories, ...ScopeDimension..., Values)
            // for selecting a marker in a scatter chart:                    (Values, Values2)
            // for selecting a marker in a bubble chart:                     (Values, Values2, Size)
            // for selecting a point data in a financial chart (look at the listing at the section called "Stock", "CandleStick").
            get { return IntelliValueType.Tuple; }
        }

        /// <summary>
        /// Returns the current data of this implementor
        /// </summary>
        /// <value>This value will be <c>null</c> if the SelectionType is <c><see cref="IntelliValueType.None"/></c>.</value>
        public IntelliValue CurrentValue
        {
            get
            {
                // There is no value before a selection object exists.
                if (oDataSelection == null)
                    return null;
                SetCollection setCol = null;
                // With dummy data, the returned value wraps a null set collection.
                if (!IsDummyData)
                {
                    // Calculated members are left out of the selection before it is grouped into
                    // sets.
                    var selection = oDataSelection.Selection.Where(m => !(m is CalculatedMember));
                    setCol = SetTools.CreateGroups(selection, false);
                    // Every row and column dimension with no selected member is filled with its
                    // all-members set, so the tuple covers every dimension. For
                    // example, selecting one product on a chart with product and year gives the
                    // set (that product) × (all years).
                    DimensionDictionary dims = GetDimensions(PanelType.Columns | PanelType.Rows);
                    for (int index = 0; index < dims.Count; index++)
                    {
                        if (!setCol.ContainsDimensionality(dims[index]))
                        {
                            setCol.Add(SetTools.CreateAllMembersSet(dims[index]));
                        }
                    }
                }
                return new IntelliValue(this, setCol);
            }
        }
        #endregion
        #endregion
    }
}
