using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Collections;

using Prism.Runtime.Common;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.Base.Exceptions;

using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.Widgets.Indicators.CircularGauges;
using LanveRel.Visualization.Widgets.Indicators.LinearGauges;
using LanveRel.Visualization.Widgets.Indicators.Other;
using LanveRel.Visualization.Widgets.CommonElements;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.MetadataRefresh;
using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Commands;

using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.ValueMasks;

using Prism.Runtime.Base.Online;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.WidgetInput;
using LanveRel.IntelliAppServices.Query;

namespace LanveRel.InformationSharing.Documents
{
    // The attributes list the context commands this document exposes; some also pass
    // PrismEnvironmentType.AuthoringHosting. Several of these commands, the color, font, batch
    // data and attach commands, are handled by type in OnCommandExecutionFinished after they run.
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.BatchUpdateWidgetDataCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand")]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.CopyWidgetDataToClipboard))]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AttachGridDataCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportQADataToExcelWithDialogCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportWidgetsToExcelCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditIndicatorDataCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PropertiesUpdatedCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditWidgetDataCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ElementPropertiesChangedCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AttachSetCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand", PrismEnvironmentType.AuthoringHosting)]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportQADataToExcelCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.IncreaseDecimalCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.DecreaseDecimalCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SetCommaStyleCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SetCurrencyStyleCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SetPercentageStyleCommand")]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.ShowWidgetQueryCommand))]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignLeftCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignCenterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignRightCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignTopCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignMiddleCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TextAlignBottomCommand")]
    public class IndicatorDocument : WidgetDocument, IPrismMetadataOwner, IDatasourceConsumer, ISetConsumer, IWidget, IQueriable, IFormulaConsumer
    {
        #region Private Members (18) 

        // Size applied by the title-and-parent constructor through SetSize; the other constructors
        // do not apply it.
        private static readonly Size _DefaultSize = new Size(104, 49);

        private Size oSize = Size.Empty;

        /// <summary>
        /// If is in query error state
        /// </summary>
        private bool oIsInQueryErrorState;

        /// <summary>
        /// attached properties that are defined dynamically
        /// </summary>
        private PropertyBag _attachedProperties;

        /// <summary>
        /// The current value mask being used
        /// </summary>
        internal IValueMask oValueMask;

        // Decimal count kept apart from the mask so the mask can be created lazily with it;
        // UpdateIndicatorValues, MaskValues, SetIndicatorType and ActivateContext copy it into a
        // NumberMask, and only UpdateIndicatorValues copies it into a mask that already exists.
        private int oValueMaskDecimalPlaces;

        private bool oPropertiesFormAutoUpdateValues;

        // Pushes new numeric values to the element, derives a gauge multiplier, builds display
        // strings and redraws. Example: values {1234.5} with oValueMaskDecimalPlaces 2 gives a
        // NumberMask with 2 places, DecreaseDecimal enabled because 2 > 0, TextValues from
        // MaskValues, then Element_Refresh.
        internal void UpdateIndicatorValues(double[] values)
        {
            // Raw values go in first; the text values below are derived from the same array, so
            // both stay the same length when masking runs.
            IndicatorElement.Values = values;

            // Only gauges get a multiplier, only when auto ranging is on and there is at least one
            // value; it is computed from the first value against the element's MaxScale.
            if (IndicatorElement is IGauge && values.Length > 0 && ThresholdAutoRangeValues)
            {
                (IndicatorElement as IGauge).Multiplier = (float)IndicatorView.GetAutoMutliplier(values[0], IndicatorElement.MaxScale);
            }

            // Marks whether masked text was produced, so the plain ToString fallback below runs
            // only when it was not.
            bool textValusSet = false;


            // With an empty array no mask is created or changed and TextValues is left as it was,
            // though Values is already empty and the refresh still runs.
            if (values.Length > 0)
            {

                // Lazily creates a number mask the first time values arrive with no mask set yet.
                if (oValueMask == null)
                {
                    oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                    (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                }

                (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                // DecreaseDecimal stays usable only while at least one decimal place is left to
                // remove; at 0 it is disabled.
                UpdateCommandState("DecreaseDecimal", ((oValueMask as NumberMask).DecimalPlaces > 0) ? true : false);


                // A negative decimal count skips masking; for example -1 falls through to the
                // fallback, which shows values[0].ToString() only.
                if ((oValueMask as NumberMask).DecimalPlaces >= 0)
                {
                    IndicatorElement.TextValues = MaskValues(values);
                    textValusSet = true;
                }
            }


            // The fallback fills TextValues with the first value alone, formatted by the current
            // culture, even if several values were passed.
            if (!textValusSet)
            {
                if (values.Length > 0)
                {
                    IndicatorElement.TextValues = new string[] { values[0].ToString() };
                }
            }

            // The refresh command runs on every call, including when the values are empty.
            this.CreateContextCommand("Element_Refresh").Execute();

        }
        #endregion Private Members 

        #region Constructors (5) 

        /// <summary> 
        /// Constructor 
        /// </summary> 
        public IndicatorDocument(string title, IContext parent)
            : base(title, parent)
        {
            // The widget reads its inputs from the Background panel; this constructor also sets
            // the default size, centers the title font, shows the title and refreshes the
            // forecolor, which the constructors that take a DID skip.
            oInputs = new WidgetInputs(this, PanelType.Background);
            SetSize(_DefaultSize, false);
            Theme[Prism.Runtime.AES.IntelliTheme.ThemeFontDefs.Title].TextAlign = HorizontalAlignment.Center;
            ShowTitle = true;
            SupportHeaderBackcolor = false;
            ElementWithHeaderDocument.UpdateForecolor(this, null, true);
            IsInScopeHierarchy = true;
        }

        // Same as the title constructor, with an empty title.
        public IndicatorDocument(IContext parent)
            : this(String.Empty, parent)
        {

        }


        /// <summary> 
        /// Constructor 
        /// </summary> 
        public IndicatorDocument(string title, IContext parent, string DID)
            : base(title, parent, DID)
        {
            // Unlike the title-only constructor this one, given a DID, applies no size, title
            // alignment or forecolor and leaves oFromSerialization false.
            oInputs = new WidgetInputs(this, PanelType.Background);
            SupportHeaderBackcolor = false;
            IsInScopeHierarchy = true;
        }

        /// <summary> 
        /// Constructor 
        /// </summary> 
        public IndicatorDocument(IContext parent, string did)
            : base(parent, did)
        {
            // Marks the document as loaded, so the IndicatorElement setter skips adding theme
            // custom definitions when the element is assigned later.
            oFromSerialization = true;
            oInputs = new WidgetInputs(this, PanelType.Background);
            SupportHeaderBackcolor = false;
            IsInScopeHierarchy = true;
        }

        // Environment-based load constructor; it sets up the same serialization flag and inputs as
        // the parent-and-DID constructor.
        public IndicatorDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
            oFromSerialization = true;
            oInputs = new WidgetInputs(this, PanelType.Background);
            SupportHeaderBackcolor = false;
            IsInScopeHierarchy = true;
        }

        #endregion Constructors 

        // Name also passed as the category of the ErrorReporting.Assert call in LoadFormulaEditor.
        public const string _RootNode = "IndicatorDocument";

        /// <summary>
        /// The query element used for one indicator
        /// </summary>
        public virtual IQuery Query
        {
            // Builds the query lazily from the value scopes and hands out the result of
            // DeepClone(true) rather than the field; with no value scopes CreateQuery builds
            // nothing and null is returned.
            get
            {
                if (oQueryElement == null)
                {
                    CreateQuery(true, true);
                }
                if (oQueryElement != null)
                {
                    return (oQueryElement as MeasuredValue).DeepClone(true);
                }
                return null;
            }
        }

        /// <summary>
        /// If we're in query errror state
        /// </summary>
        public bool InQueryErrorState
        {
            // Error flag kept on the document so it survives element replacement: the
            // IndicatorElement setter copies it onto each new element.
            get
            {
                return oIsInQueryErrorState;
            }
            // The setter mirrors the flag to the current element when one exists; UpdateQueriable
            // sets the element's ErrorState directly and leaves this field untouched.
            set
            {
                oIsInQueryErrorState = value;
                if (IndicatorElement != null)
                {
                    IndicatorElement.ErrorState = value;
                }
            }
        }

        // Turns one query result into a single indicator value. Errors, conversion failures, NaN
        // and infinity all set the element's error state and refresh without touching Values; a
        // valid number clears the error and goes through UpdateIndicatorValues.
        public virtual void UpdateQueriable(IIntelliQuery queryResult, QueryResult r)
        {
            // NaN start value means a failed conversion below is caught by the NaN check and
            // handled as an error.
            double newValue = double.NaN;

            // A query error stops here; the element keeps its previous values but is redrawn in
            // error state.
            if (queryResult.IsError)
            {
                IndicatorElement.ErrorState = true;
                this.CreateContextCommand("Element_Refresh").Execute();
                return;
            }

            try
            {
                object value = queryResult.ResultObj;

                // Missing and database-null results are shown as 0 rather than as an error.
                if (value == null || value == DBNull.Value)
                {
                    value = 0;
                }

                // Conversion uses the serialization culture, so a string result such as "1.5"
                // parses the same whatever the user's locale.
                newValue = Convert.ToDouble(value, CommonConstants.Serialization_Culture);
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed; newValue stays NaN, so the check below
                // takes the error path.
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "IndicatorDocument.UpdateQueriable"));
            }

            // Example: a result of 1.0/0.0 gives positive infinity and is shown as an error
            // instead of being scaled or masked.
            if (double.IsInfinity(newValue) || double.IsNaN(newValue))
            {
                IndicatorElement.ErrorState = true;
                this.CreateContextCommand("Element_Refresh").Execute();
                return;
            }

            // Clears any earlier error before the new value is displayed.
            IndicatorElement.ErrorState = false;

            // Wrapped in a one-element array because indicators here display a single value.
            UpdateIndicatorValues(new double[] { newValue });
        }

        // Swaps the measure of the current query for a calculated member and reapplies the data
        // through BatchUpdateWidgetData. It returns true on every path; a null member or a missing
        // query element changes nothing.
        public virtual bool UpdateFormula(CalculatedMember member)
        {
            if (member == null)
            {
                return true;
            }

            // Without a query element there is no measure parameter to replace.
            if (oQueryElement == null)
            {
                return true;
            }

            (oQueryElement as MeasuredValue).Parameters["Measured Value Measure"].Assign(member);

            (this.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand).Execute(Panels, DataSourceDID);

            // Panels, read in the Execute call above, is rebuilt from oQueryElement after the
            // assignment, so the batch command sees the new calculated member on the Pages panel.
            return true;
        }

        // Property bag created on first access, so callers never get null.
        public PropertyBag AttachedProperties
        {
            get
            {
                if (_attachedProperties == null)
                {
                    _attachedProperties = new PropertyBag();
                }

                return _attachedProperties;
            }
        }

        private bool _isInScopeHierarchy = false;
        // Raises the change notification only when the value actually changes; assigning the same
        // value is a no-op.
        public bool IsInScopeHierarchy
        {
            get
            {
                return _isInScopeHierarchy;
            }
            set
            {
                if (_isInScopeHierarchy == value)
                {
                    return;
                }

                _isInScopeHierarchy = value;
                RaisePropertyChanged("IsInScopeHierarchy");
            }
        }

        // Indicators report no linked widget; the getter returns null on every call.
        public IWidget LinkedWidget
        {
            get { return null; }
        }

        #region IWidget Members

        /// <summary>
        /// Gets the dimensions used by the given axis.
        /// </summary>
        public virtual DimensionDictionary GetDimensions(PanelType axis)
        {
            // Without inputs a new DimensionDictionary(0) is returned rather than null, so callers
            // can iterate it.
            if (oInputs == null)
            {
                return new DimensionDictionary(0);
            }

            // Bit test, so an axis value that includes Background among other flags still
            // qualifies; an axis without Background returns null.
            if ((axis & PanelType.Background) != 0)
            {
                DimensionDictionary dimensions = new DimensionDictionary();

                // Gathers the distinct dimensionalities of every slicer in parameter 1 of each
                // value scope, then appends input dimensions not yet present. Example: scope
                // slicers on Time and Region plus inputs Time and Product give Time, Region,
                // Product.
                IDictionaryEnumerator enums = ValueScopes.GetEnumerator();
                while (enums.MoveNext())
                {
                    MeasuredValue measured = enums.Value as MeasuredValue;
                    IAssignable[] gridpoints = measured.Parameters[1].Value.AsIAssignableArray;

                    for (int i = 0; i < gridpoints.Length; i++)
                    {
                        if (!dimensions.Contains((gridpoints[i] as ISlicer).Dimensionality))
                        {
                            dimensions.Add((gridpoints[i] as ISlicer).Dimensionality);
                        }
                    }
                }

                // Input dimensions come after the scope dimensions, and duplicates are skipped by
                // the Contains check.
                for (int i = 0; i < Inputs.Dimensions.Count; i++)
                {
                    if (!dimensions.Contains(Inputs.Dimensions[i]))
                    {
                        dimensions.Add(Inputs.Dimensions[i]);
                    }
                }

                return dimensions;
            }

            return null;
        }

        /// <summary>
        /// Updates the dynamic input of the given axis.
        /// </summary>
        public virtual void UpdateInput(IntelliValue v, PanelType axis)
        {
            // Without inputs there is nothing to update.
            if (oInputs == null)
            {
                return;
            }

            // Only an exact Background axis is handled, unlike the bit test in GetDimensions; any
            // other axis is ignored.
            if (axis == PanelType.Background)
            {
                SetCollection tuple = v.ValueAsTuple;

                // The incoming tuple becomes the dynamic input of the Background panel.
                Inputs[axis].DynamicInput.UpdateInput(v.ValueAsTuple);

                // Static sets on the same dimensionality as any incoming set are removed, so the
                // dynamic value is the one applied for that dimension.
                if (Inputs[axis].HasStaticInput)
                {
                    for (int i = 0; i < v.ValueAsTuple.Count; i++)
                    {
                        Inputs[axis].StaticInput.Data.RemoveSetsByDimensionality(v.ValueAsTuple[i].Dimensionality);
                    }
                }

                Set inputSet = null;

                // Each incoming set replaces the slicer of the same dimensionality in the value
                // scopes, or is appended if none matches. Example: a scope with [Time:2020,
                // Region:East] receiving [Region:West] finds Region at index 1, removes it and
                // appends West, giving [Time:2020, Region:West].
                for (int s = 0; s < tuple.Count; s++)
                {
                    inputSet = tuple[s];

                    IDictionaryEnumerator enums = oValueScopes.GetEnumerator();
                    int index = -1;

                    while (enums.MoveNext())
                    {
                        MeasuredValue measured = enums.Value as MeasuredValue;
                        IAssignable[] gridpoints = measured.Parameters[1].Value.AsIAssignableArray;

                        for (int i = 0; i < gridpoints.Length; i++)
                        {
                            if ((gridpoints[i] as ISlicer).Dimensionality.Equals(inputSet.Dimensionality))
                            {
                                index = i;
                                // Only the first slicer with a matching dimensionality is taken.
                                break;
                            }
                        }

                        if (index >= 0)
                        {
                            measured.Parameters[1].Value.RemoveAt(index);
                        }

                        // The incoming set is appended whether or not an old slicer was removed,
                        // so a new dimension simply extends the scope.
                        measured.Parameters[1].Value.AppendWrapper(new IAssignableWrapper[] { inputSet });
                    }
                }

                // The query element is rebuilt so the next query uses the updated slicers.
                CreateQuery(true, false);
            }
        }

        /// <summary>
        /// Removes the inputs of the given dimensions.
        /// </summary>
        public void RemoveInputs(DimensionDictionary dims, PanelType axis)
        {
            // Without inputs there is nothing to remove.
            if (oInputs == null)
            {
                return;
            }

            // As in UpdateInput, only the exact Background axis is handled.
            if (axis == PanelType.Background)
            {
                for (int i = 0; i < dims.Count; i++)
                {
                    // Each given dimension is removed from the dynamic input before the value
                    // scopes are trimmed.
                    oInputs[axis].DynamicInput.RemoveInput(dims[i]);
                }

                IDictionaryEnumerator enums = oValueScopes.GetEnumerator();
                int index = -1;

                while (enums.MoveNext())
                {
                    MeasuredValue measured = enums.Value as MeasuredValue;
                    IAssignable[] gridpoints = measured.Parameters[1].Value.AsIAssignableArray;
                    bool found = false;

                    // Dimensions are compared by UniqueID; the found flag stops the outer loop at
                    // the first matching slicer, so at most one slicer is removed from each scope
                    // per call. Example: dims {Time, Region} against a scope [Time, Region] remove
                    // only Time.
                    for (int i = 0; i < gridpoints.Length && !found; i++)
                    {
                        for (int j = 0; j < dims.Count; j++)
                        {
                            if (((IAssignable)(gridpoints[i] as ISlicer).Dimensionality).UniqueID.Equals(((IAssignable)dims[j]).UniqueID))
                            {
                                index = i;
                                found = true;
                                break;
                            }
                        }
                    }

                    if (index >= 0)
                    {
                        measured.Parameters[1].Value.RemoveAt(index);
                    }
                }

                // Rebuilds the query from the trimmed scopes.
                CreateQuery(true, false);
            }
        }

        /// <summary>
        /// Sets/Gets the value scopes for the widget.
        /// </summary>
        public WidgetPanel[] Panels
        {
            // Builds two fresh panels on each read: a Pages panel named Measure holding exactly
            // one non-empty measure set, and a Background panel holding the slicer sets of the
            // query element.
            get
            {
                WidgetPanel pPanel = new WidgetPanel(PanelType.Pages, "Measure");
                pPanel.AcceptMultiElements = false;
                pPanel.CanBeEmpty = false;
                WidgetPanel mvPanel = new WidgetPanel(PanelType.Background, "Background");

                // Reading this getter can set oQueryElement: with no query yet, the first value
                // scope the enumerator yields is adopted, and Hashtable enumeration order is not
                // insertion order.
                if (oQueryElement == null && oValueScopes != null && oValueScopes.Count > 0)
                {
                    IDictionaryEnumerator iDE = oValueScopes.GetEnumerator();
                    while (iDE.MoveNext())
                    {
                        oQueryElement = iDE.Value as MeasuredValue;
                        break;
                    }
                }
                if (oQueryElement != null)
                {
                    // Parameter 0 of a MeasuredValue holds the measure; it is wrapped in a
                    // MemberSlicer so it can be shown as a set on the Pages panel.
                    IAssignable measure = (oQueryElement as MeasuredValue).Parameters[0].Value.AsIAssignable;
                    if (measure != null)
                    {
                        MemberSlicer ms = new MemberSlicer();
                        ms.Parameters[0].Assign(measure);
                        pPanel.Sets.Add(new Set(ms));
                    }

                    // Parameter 1 holds the background slicers; items that are already sets are
                    // passed on as they are, and others are wrapped in a new Set.
                    AssignableCollection ac = (oQueryElement as MeasuredValue).Parameters[1].Value.GetValuesWithWrappers;
                    for (int i = 0; i < ac.Count; i++)
                    {
                        if (ac[i] is Set)
                        {
                            mvPanel.Sets.Add(ac[i] as Set);
                        }
                        else
                        {
                            mvPanel.Sets.Add(new Set(ac[i] as ISlicer));
                        }

                    }
                }

                return new WidgetPanel[] { pPanel, mvPanel };
            }
            // Assignments are ignored; the panels are always derived from the query element.
            set
            {
            }
        }

        // Null when the parent is not an IAnalyticalPanel.
        public IAnalyticalPanel Container
        {
            get
            {
                return Parent as IAnalyticalPanel;
            }
        }

        // Raw access to the query element for the document's own assembly, without the lazy build
        // and DeepClone done by Query.
        internal IQuery QueryElement
        {
            get
            {
                return oQueryElement;
            }
            set
            {
                oQueryElement = value;
            }
        }

        #endregion
        #region Public Methods (11) 

        /// <summary>
        /// Sets the element data for the given docuent
        /// </summary>
        /// <param name="data"></param>
        public override void SetElementData(object data)
        {
            // Only a Set is accepted; it is forwarded to the view as a drag-drop at the current
            // cursor position, and any other data is ignored.
            if (data is Set)
            {
                (this.View as IndicatorView).DragDrop(new Prism.Runtime.Common.DragAndDrop.DragData(data), Cursor.Position);
            }
        }

        // Decimal count for value formatting. The setter writes into the mask only when it has to
        // create one; an existing mask keeps its old count until UpdateIndicatorValues copies the
        // field in. Example: mask at 2, set to 3, the mask still shows 2 places until the next
        // values arrive.
        internal int ValueMaskDecimalPlaces
        {
            get
            {
                return oValueMaskDecimalPlaces;
            }
            set
            {

                oValueMaskDecimalPlaces = value;

                if (oValueMask == null)
                {
                    oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                    (oValueMask as NumberMask).DecimalPlaces = value;
                }
            }
        }

        /// <summary>
        /// Gets the current value masking
        /// </summary>
        /// <returns></returns>
        public IValueMask GetCurrentValueMask()
        {
            // Can return null before any path has created the mask.
            return oValueMask;
        }

        // Flag for other code in the assembly; its backing field starts true.
        internal bool ShouldRefreshData
        {
            get
            {
                return oShouldRefreshData;
            }
            set
            {
                oShouldRefreshData = value;
            }
        }

        internal bool PropertiesFormAutoUpdateValues
        {
            get
            {
                return oPropertiesFormAutoUpdateValues;
            }
            set
            {
                oPropertiesFormAutoUpdateValues = value;
            }
        }

        // Name of the range scheme; it starts as "None" and the IndicatorElement setter moves it
        // to "Custom" for lights that already have areas.
        internal string RangesSceame
        {
            get
            {
                return oRangesSceame;
            }
            set
            {
                oRangesSceame = value;
            }
        }



        #endregion Public Methods 

        // Set by the constructors that load an existing document; it suppresses theme definition
        // setup in the IndicatorElement setter.
        internal bool oFromSerialization = false;


        #region Protected Members (1) 

        /// <summary>
        /// The query element
        /// </summary>
        protected IQuery oQueryElement;

        #endregion Protected Members 

        /// <summary>
        /// The inputs for this document.
        /// </summary>
        protected WidgetInputs oInputs;

        // Background-panel inputs, created in every constructor; the IWidget methods return early
        // if they are null.
        internal WidgetInputs Inputs
        {
            get
            {
                return oInputs;
            }
            set
            {
                oInputs = value;
            }
        }


        private NumericType oRangesNumericType;




        // Stored only; this class passes it nowhere.
        public NumericType RangesNumericType
        {
            get
            {
                return oRangesNumericType;
            }
            set
            {
                oRangesNumericType = value;
            }
        }

        // When true, the default, UpdateIndicatorValues recomputes the gauge multiplier from each
        // new first value.
        public bool ThresholdAutoRangeValues
        {
            get
            {
                return oThresholdAutoRangeValues;
            }
            set
            {
                oThresholdAutoRangeValues = value;
            }
        }



        // Base handling runs first, then the integer is read as a PrismIndicatorTypes value to
        // build a new element, then the font commands are synced. That order matters: SetCommands
        // looks up theme definitions by the type of the element just created.
        public override void SetAppearanceType(int value, bool makeDirty)
        {
            base.SetAppearanceType(value, makeDirty);
            SetIndicatorType((PrismIndicatorTypes)value);
            SetCommands();
        }

        /// <summary>
        /// The visual indicator element of this document
        /// </summary>
        public virtual IIndicator IndicatorElement
        {
            // The visual element that displays the values; replacing it can add theme definitions
            // and always copies the document's error state onto the new element.
            get
            {
                return oIndicatorElement;
            }
            set
            {
                oIndicatorElement = value;

                // Definitions are added only for documents built in memory; loaded documents skip
                // this step. The circular classic gauge, percentile, half-circle and cylinder
                // types all share ClassicGaugeDefenition, and HandHeldGauge gets none.
                if (!oFromSerialization)
                {
                    if (IndicatorElement is LanveRel.Visualization.Widgets.Indicators.CircularGauges.ClassicGauge)
                    {
                        Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                    }
                    else if (IndicatorElement is PercentileGauge)
                    {
                        Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                    }
                    else if (IndicatorElement is HalfCircle)
                    {
                        Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                    }
                    else if (IndicatorElement is CylinderGuage)
                    {
                        Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                    }
                    else if (IndicatorElement is LanveRel.Visualization.Widgets.Indicators.LinearGauges.ClassicGauge)
                    {
                        Theme.CustomDefinitions.Add(new ClassicLinearDefenition(Theme));
                    }
                    else if (IndicatorElement is RoundNumber)
                    {
                        Theme.CustomDefinitions.Add(new RoundNumberDefenition(Theme));
                    }
                    else if (IndicatorElement is DigitalNumber)
                    {
                        Theme.CustomDefinitions.Add(new DigitalNumberDefenition(Theme));
                    }
                    else if (IndicatorElement is TrafficLight)
                    {
                        Theme.CustomDefinitions.Add(new TrafficLightDefenition(Theme));

                        // A traffic light that already has areas while the scheme is still "None"
                        // is switched to "Custom", so the scheme matches the existing ranges.
                        if ((IndicatorElement as IGauge).Areas.Length > 0 && oRangesSceame.Equals("None"))
                        {
                            oRangesSceame = "Custom";
                        }
                    }
                    else if (IndicatorElement is Light)
                    {
                        Theme.CustomDefinitions.Add(new LightIndicatorDefenition(Theme));

                        // Same scheme switch as for the traffic light.
                        if ((IndicatorElement as IGauge).Areas.Length > 0 && oRangesSceame.Equals("None"))
                        {
                            oRangesSceame = "Custom";
                        }
                    }
                    else if (IndicatorElement is MonthBox)
                    {
                        Theme.CustomDefinitions.Add(new MonthViewDefinition(Theme));
                    }
                }

                // Carries the current query error flag onto the new element so a swap does not
                // hide an error.
                value.ErrorState = InQueryErrorState;
            }
        }

        /// <summary>
        /// The value scopes (measured values) of this indicator
        /// </summary>
        public virtual Hashtable ValueScopes
        {
            // Hashtable of MeasuredValue objects; parameter 0 of each holds the measure and
            // parameter 1 the slicers.
            get
            {
                return oValueScopes;
            }
            set
            {
                // The setter clears and refills the existing table rather than keeping the given
                // one, and derives DataSourceDID from the first entry enumerated.
                IDictionaryEnumerator enums = value.GetEnumerator();
                oValueScopes.Clear();
                int count = 0;
                // DataSourceDID is reset first, so assigning an empty table leaves it null.
                DataSourceDID = null;

                while (enums.MoveNext())
                {
                    // Only the first entry decides the data source; the rest are copied as they
                    // are.
                    if (count++ == 0)
                    {
                        MeasuredValue measured = (MeasuredValue)enums.Value;

                        // For a calculated member the source is found through its parent
                        // dimension; a plain measure is wrapped in a MemberSlicer so its
                        // dimensionality can lead to the data source tag.
                        if (measured.Parameters[0].Value.AsIAssignable is CalculatedMember)
                        {
                            CalculatedMember cm = measured.Parameters[0].Value.AsIAssignable as CalculatedMember;
                            DataSourceDID = cm.ParentDimension.ParentDataSource.Tag;
                        }
                        else
                        {
                            IMeasure measure = measured.Parameters[0].Value.AsIAssignable as IMeasure;
                            MemberSlicer ms = new MemberSlicer();
                            ms.Parameters[0].Assign(measure);
                            DataSourceDID = ms.Dimensionality.ParentDataSource.Tag;
                        }
                    }

                    oValueScopes.Add(enums.Key, enums.Value);
                }
            }
        }

        // Copies the title and first value as tab-separated text. Example: title Sales and value
        // 12.5 give "Sales\t12.50000000"; nothing is copied when there are no values.
        public virtual void CommandExecutionFinished_CopyWidgetDataToClipboard(CopyWidgetDataToClipboard command, Prism.Runtime.AES.CommandEventArgs e)
        {
            if (oIndicatorElement == null || oIndicatorElement.Values == null || oIndicatorElement.Values.Length == 0)
            {
                return;
            }

            CopyWidgetDataToClipboard.CopyCsvToClipboard(Title + "\t" + IndicatorElement.Values[0].ToString("#0.00000000"));
        }

        // Hands the element's values font to the font commands so they start from it. If the
        // element's theme definitions contain ValuesFont, each of the five font-part commands that
        // exists gets that font; otherwise only ChangeFont is set, with null.
        private void SetCommands()
        {
            CustomThemeDefinition definitions = GetIndicatorDefenitions();
            Font selectedFont = null;
            if (definitions.Definitions.Contains("ValuesFont"))
            {
                selectedFont = (definitions.Definitions["ValuesFont"] as ThemeFontDef).Font;
                if (ContextCommands.ContainsKey("ChangeFontName"))
                {
                    (ContextCommands["ChangeFontName"] as Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand).SetFont(selectedFont);
                }
                if (ContextCommands.ContainsKey("ChangeFontSize"))
                {
                    (ContextCommands["ChangeFontSize"] as Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand).SetFont(selectedFont);
                }
                if (ContextCommands.ContainsKey("ChangeFontToBold"))
                {
                    (ContextCommands["ChangeFontToBold"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand).SetFont(selectedFont);
                }
                if (ContextCommands.ContainsKey("ChangeFontToItalic"))
                {
                    (ContextCommands["ChangeFontToItalic"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand).SetFont(selectedFont);
                }
                if (ContextCommands.ContainsKey("ChangeFontToUnderline"))
                {
                    (ContextCommands["ChangeFontToUnderline"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand).SetFont(selectedFont);
                }
            }
            else
            {
                if (ContextCommands.ContainsKey("ChangeFont"))
                {
                    (ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont(selectedFont);
                }
            }
        }

        // Get-or-create of the theme definition for the current element type, keyed by the
        // definition's class name. The type mapping matches the one in the IndicatorElement
        // setter, so a definition added there is found here.
        internal CustomThemeDefinition GetIndicatorDefenitions()
        {
            if (IndicatorElement is LanveRel.Visualization.Widgets.Indicators.CircularGauges.ClassicGauge)
            {
                if (!Theme.CustomDefinitions.Contains("ClassicGaugeDefenition"))
                {
                    Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                }
                return Theme.CustomDefinitions["ClassicGaugeDefenition"] as ClassicGaugeDefenition;
            }
            else if (IndicatorElement is PercentileGauge)
            {
                if (!Theme.CustomDefinitions.Contains("ClassicGaugeDefenition"))
                {
                    Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                }
                return Theme.CustomDefinitions["ClassicGaugeDefenition"] as ClassicGaugeDefenition;
            }
            else if (IndicatorElement is HalfCircle)
            {
                if (!Theme.CustomDefinitions.Contains("ClassicGaugeDefenition"))
                {
                    Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                }
                return Theme.CustomDefinitions["ClassicGaugeDefenition"] as ClassicGaugeDefenition;
            }
            else if (IndicatorElement is CylinderGuage)
            {
                if (!Theme.CustomDefinitions.Contains("ClassicGaugeDefenition"))
                {
                    Theme.CustomDefinitions.Add(new ClassicGaugeDefenition(Theme));
                }
                return Theme.CustomDefinitions["ClassicGaugeDefenition"] as ClassicGaugeDefenition;
            }
            else if (IndicatorElement is LanveRel.Visualization.Widgets.Indicators.LinearGauges.ClassicGauge)
            {
                if (!Theme.CustomDefinitions.Contains("ClassicLinearDefenition"))
                {
                    Theme.CustomDefinitions.Add(new ClassicLinearDefenition(Theme));
                }
                return Theme.CustomDefinitions["ClassicLinearDefenition"] as ClassicLinearDefenition;
            }
            else if (IndicatorElement is RoundNumber)
            {
                if (!Theme.CustomDefinitions.Contains("RoundNumberDefenition"))
                {
                    Theme.CustomDefinitions.Add(new RoundNumberDefenition(Theme));
                }
                return Theme.CustomDefinitions["RoundNumberDefenition"] as LanveRel.Visualization.Widgets.Indicators.Other.RoundNumberDefenition;
            }
            else if (IndicatorElement is DigitalNumber)
            {
                if (!Theme.CustomDefinitions.Contains("DigitalNumberDefenition"))
                {
                    Theme.CustomDefinitions.Add(new DigitalNumberDefenition(Theme));
                }
                return Theme.CustomDefinitions["DigitalNumberDefenition"] as LanveRel.Visualization.Widgets.Indicators.Other.DigitalNumberDefenition;
            }
            else if (IndicatorElement is TrafficLight)
            {
                if (!Theme.CustomDefinitions.Contains("TrafficLightDefenition"))
                {
                    Theme.CustomDefinitions.Add(new TrafficLightDefenition(Theme));
                }
                return Theme.CustomDefinitions["TrafficLightDefenition"] as TrafficLightDefenition;
            }

            else if (IndicatorElement is Light)
            {
                if (!Theme.CustomDefinitions.Contains("LightIndicatorDefenition"))
                {
                    Theme.CustomDefinitions.Add(new LightIndicatorDefenition(Theme));
                }
                return Theme.CustomDefinitions["LightIndicatorDefenition"] as LanveRel.Visualization.Widgets.Indicators.Other.LightIndicatorDefenition;
            }
            else if (IndicatorElement is MonthBox)
            {
                if (!Theme.CustomDefinitions.Contains("MonthViewDefinition"))
                {
                    MonthViewDefinition mvd = new MonthViewDefinition(Theme);
                }
                return Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition;
            }
            // Element types without a branch above, such as HandHeldGauge, get null.
            return null;
        }

        // Builds the element class for an indicator type and assigns it through IndicatorElement,
        // so theme definitions and error state follow. Only the classic circular and linear gauges
        // are handed the shared value mask here; other elements get their text through
        // UpdateIndicatorValues.
        private void SetIndicatorType(PrismIndicatorTypes type)
        {
            switch (type)
            {
                case (PrismIndicatorTypes.ClassicGauge):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.CircularGauges.ClassicGauge();
                        // The mask is created only if none exists, so a count set earlier through
                        // ValueMaskDecimalPlaces carries over.
                        if (oValueMask == null)
                        {
                            oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                            (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                        }
                        (IndicatorElement as IGauge).ValueMask = oValueMask;
                        break;
                    }
                case (PrismIndicatorTypes.ClassicLinear):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.LinearGauges.ClassicGauge();
                        if (oValueMask == null)
                        {
                            oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                            (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                        }
                        (IndicatorElement as IGauge).ValueMask = oValueMask;
                        break;
                    }
                case (PrismIndicatorTypes.HandHead):
                    {
                        IndicatorElement = new HandHeldGauge();
                        break;
                    }
                case (PrismIndicatorTypes.IndicatorLabel):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.Other.RoundNumber();
                        break;
                    }
                case (PrismIndicatorTypes.LED_Sectioned):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.Other.DigitalNumber();
                        // A mask created here uses thousand separators; if a mask already exists
                        // it is left unchanged.
                        if (oValueMask == null)
                        {
                            oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                            (oValueMask as NumberMask).UseTousandSeperators = true;
                            (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                        }
                        break;
                    }
                case (PrismIndicatorTypes.TrafficLight):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.Other.TrafficLight();
                        break;
                    }
                case (PrismIndicatorTypes.Light):
                    {
                        IndicatorElement = new LanveRel.Visualization.Widgets.Indicators.Other.Light();
                        break;
                    }
                case (PrismIndicatorTypes.Percentile):
                    {
                        IndicatorElement = new PercentileGauge();
                        break;
                    }
                case (PrismIndicatorTypes.HalfCircle):
                    {
                        IndicatorElement = new HalfCircle();
                        break;
                    }
                case (PrismIndicatorTypes.Cylinder):
                    {
                        IndicatorElement = new CylinderGuage();
                        break;
                    }
            }
        }

        // Rebuilds oQueryElement from the value scopes: for each scope a new MeasuredValue gets
        // the same measure and its slicers converted to sets. With several scopes the one
        // enumerated last wins; with none, oQueryElement keeps its current value.
        internal virtual void CreateQuery(bool external, bool change)
        {
            IDictionaryEnumerator dict = oValueScopes.GetEnumerator();
            while (dict.MoveNext())
            {
                MeasuredValue exValue = dict.Value as MeasuredValue;

                MeasuredValue mv = new MeasuredValue();

                AssignableCollection ac = exValue.Parameters[1].Value.GetValuesWithWrappers;

                ArrayList result = new ArrayList();

                // Sets are kept, other items are wrapped in a Set, so parameter 1 of the rebuilt
                // query holds only sets.
                for (int i = 0; i < ac.Count; i++)
                {
                    if (ac[i] is Set)
                    {
                        result.Add(ac[i] as Set);
                    }
                    else
                    {
                        result.Add(new Set(ac[i] as ISlicer));
                    }
                }

                // AssignWrappers takes a typed array, so the ArrayList is copied into one.
                IAssignableWrapper[] resultArray = new IAssignableWrapper[result.Count];
                result.CopyTo(resultArray);

                mv.Parameters[0].Assign(exValue.Parameters[0].Value.AsIAssignable);
                mv.Parameters[1].AssignWrappers(resultArray);

                oQueryElement = mv;
            }
        }

        // Opens the formula preview for the current measure. It does nothing outside the active
        // context or without a query; a calculated member is used directly, a plain measure is
        // first turned into one with CMTools.CreateMeasuredValueCM, and any other member kind
        // raises an assertion and shows nothing.
        protected virtual void LoadFormulaEditor()
        {
            if (!IsInContext)
            {
                return;
            }

            if (oQueryElement == null)
            {
                return;
            }

            IMember m = (oQueryElement as MeasuredValue).Measure;
            CalculatedMember cm = null;

            if (m is CalculatedMember)
                cm = m as CalculatedMember;
            else if (m is IMeasure)
                cm = CMTools.CreateMeasuredValueCM(m as IMeasure, ((IMemberExpression)m).ParentDimension);
            else
                ErrorReporting.Assert(false, _RootNode, "ActivateContext", "Unsupported measure " + m.GetType().Name);

            if (cm != null)
            {
                // The document is passed both as the owner and as the formula consumer, so
                // UpdateFormula receives the edited member.
                PreviewFormula2Command thresCMD = _env.CreateCommand("PreviewFormula2") as PreviewFormula2Command;
                thresCMD.Execute(this, cm, this);

            }
        }

        // After base deactivation, the same preview command runs with all-null arguments when a
        // query exists, the counterpart of the call in LoadFormulaEditor.
        public override void DeactivateContext()
        {
            base.DeactivateContext();

            if (oQueryElement != null)
            {
                PreviewFormula2Command thresCMD = _env.CreateCommand("PreviewFormula2") as PreviewFormula2Command;
                thresCMD.Execute(null, null, null);
            }
        }

        // Sets up the formatting commands for the element when it becomes active. A disabled
        // MonthBox disables the font and color commands and stops there; otherwise the font and
        // color shown come from the selected element part, and the number-format commands are
        // enabled unless the document is a DateTimeDocument.
        public override void ActivateContext()
        {
            base.ActivateContext();

            // The formula preview is loaded before any command state is set, and still loads for a
            // disabled MonthBox.
            LoadFormulaEditor();
            Font selectedFont = null;
            Color selectedColor = Color.Empty;


            if (this.IndicatorElement is MonthBox && !(this.IndicatorElement as MonthBox).Enabled)
            {
                UpdateCommandState("ChangeFont", false);
                UpdateCommandState("ChangeFontColor", false);
                UpdateCommandState("ChangeBackColor", false);
                UpdateCommandState("IntelliTheme_SetBorderColor", false);
                return;
            }
            else
            {
                // The first matching selection wins: indicator values, then the multiplier on a
                // Gauge, then the traffic light range, then the whole element. Example: selecting
                // only the scale matches none, so the font stays null and ChangeFont is disabled
                // below.
                if ((IndicatorElement.SelectedElements & LanveRel.Visualization.Widgets.SelectedElements.IndicatorValues) > 0)
                {
                    selectedFont = oIndicatorElement.IndicatorFont;
                    selectedColor = oIndicatorElement.IndicatorFontColor;
                }
                else if ((IndicatorElement.SelectedElements & LanveRel.Visualization.Widgets.SelectedElements.Multiplier) > 0 && IndicatorElement is Gauge)
                {
                    selectedFont = (oIndicatorElement as Gauge).MultiplierFont;
                    selectedColor = (oIndicatorElement as Gauge).MultiplierFontColor;
                }
                else if ((IndicatorElement.SelectedElements & LanveRel.Visualization.Widgets.SelectedElements.TrafficLightRange) > 0)
                {
                    selectedFont = oIndicatorElement.IndicatorFont;
                    selectedColor = oIndicatorElement.IndicatorFontColor;
                }
                else if (IndicatorElement.SelectedElements == SelectedElements.AllElements)
                {
                    selectedFont = oIndicatorElement.IndicatorFont;
                    selectedColor = oIndicatorElement.IndicatorFontColor;
                }

                // The mask is ensured and handed to gauges before the ReadOnly check, so read-only
                // documents still format their values.
                if (oValueMask == null)
                {
                    oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                    if (oValueMask is NumberMask)
                    {
                        (oValueMask as NumberMask).DecimalPlaces = oValueMaskDecimalPlaces;
                    }
                }

                if (IndicatorElement is IGauge)
                {
                    (IndicatorElement as IGauge).ValueMask = oValueMask;
                }

                // Read-only documents keep whatever command states they had.
                if (ReadOnly)
                {
                    return;
                }
                else
                {
                    // DecreaseDecimal needs a NumberMask with at least one decimal place; all
                    // number-format commands are turned off for DateTimeDocument.
                    UpdateCommandState("DecreaseDecimal", (!(this is DateTimeDocument) && oValueMask is NumberMask && (oValueMask as NumberMask).DecimalPlaces > 0));
                    UpdateCommandState("SetCommaStyle", !(this is DateTimeDocument));
                    UpdateCommandState("SetCurrencyStyle", !(this is DateTimeDocument));
                    UpdateCommandState("SetPercentageStyle", !(this is DateTimeDocument));
                    UpdateCommandState("IncreaseDecimal", !(this is DateTimeDocument));
                    UpdateCommandState("ChangeFont", (selectedFont != null));

                    if (ContextCommands.ContainsKey("ChangeFont"))
                    {
                        (ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont(selectedFont);
                    }

                    // Color.Empty means no part with a font color was selected.
                    UpdateCommandState("ChangeFontColor", (selectedColor != Color.Empty));
                    UpdateCommandState("ChangeBackColor", true);
                    UpdateCommandState("IntelliTheme_SetBorderColor", true);

                }
            }
        }

        // Applies finished commands to the element. Attach commands skip the handling below, and
        // the base handler runs in every case after it.
        public override void OnCommandExecutionFinished(ICommand source, Prism.Runtime.AES.CommandEventArgs e)
        {
            if (!(source is AttachGridDataCommand) && !(source is AttachSetCommand))
            {
                // Back color: the parts to paint come from the command's CustomContext when it has
                // one, otherwise from the selection, with AllElements meaning Base. Each flagged
                // part is painted; previousColor holds the old color of the last part changed, in
                // the order base, center, needle, scale.
                if (source is Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand)
                {
                    Color backColor = (source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).NewColor;


                    LanveRel.Visualization.Widgets.SelectedElements selectedElements;

                    if ((source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).HasCustomContext)
                    {
                        // CustomContext holds the SelectedElements flags as an int string, written
                        // by the first run below.
                        selectedElements = (LanveRel.Visualization.Widgets.SelectedElements)int.Parse((source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).CustomContext);
                    }
                    else
                    {
                        selectedElements = (IndicatorElement.SelectedElements == LanveRel.Visualization.Widgets.SelectedElements.AllElements) ? LanveRel.Visualization.Widgets.SelectedElements.Base : IndicatorElement.SelectedElements;
                    }

                    Color previousColor = Color.Empty;

                    if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Base) > 0)
                    {
                        previousColor = oIndicatorElement.BackColor;
                        oIndicatorElement.BackColor = backColor;
                    }
                    if (oIndicatorElement is IGauge)
                    {
                        if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.CenterBack) > 0)
                        {
                            previousColor = (oIndicatorElement as IGauge).CenterColor;
                            (oIndicatorElement as IGauge).CenterColor = backColor;
                        }
                        if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Needle) > 0)
                        {
                            previousColor = (oIndicatorElement as IGauge).NiddleColor;
                            (oIndicatorElement as IGauge).NiddleColor = backColor;
                        }
                        if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Scale) > 0)
                        {
                            previousColor = (oIndicatorElement as IGauge).ScaleBackColor;
                            (oIndicatorElement as IGauge).ScaleBackColor = backColor;
                        }
                    }

                    // Only the first run records PreviousColor and the targeted parts. Example: a
                    // gauge with CenterBack and Needle selected gets both painted, PreviousColor
                    // becomes the old needle color, and CustomContext the int of
                    // CenterBack|Needle.
                    if (!(source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).HasCustomContext)
                    {
                        (source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).PreviousColor = previousColor;

                        if (IndicatorElement.SelectedElements == LanveRel.Visualization.Widgets.SelectedElements.AllElements)
                        {
                            (source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).CustomContext = ((int)LanveRel.Visualization.Widgets.SelectedElements.Base).ToString();
                        }
                        else
                        {
                            (source as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).CustomContext = ((int)IndicatorElement.SelectedElements).ToString();
                        }

                    }

                    // The element is redrawn after all parts are changed.
                    oIndicatorElement.UpdateView();

                }
                else if (source is Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand)
                {
                    // Border color follows the same pattern as back color, with AllElements
                    // meaning Border and the gauge scale's fore color as the other target.
                    Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand borderCommand = (source as Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand);

                    Color borderColor = borderCommand.NewColor;

                    LanveRel.Visualization.Widgets.SelectedElements selectedElements = IndicatorElement.SelectedElements;

                    if (borderCommand.HasCustomContext)
                    {
                        selectedElements = (LanveRel.Visualization.Widgets.SelectedElements)int.Parse(borderCommand.CustomContext);
                    }
                    else
                    {
                        selectedElements = (IndicatorElement.SelectedElements == LanveRel.Visualization.Widgets.SelectedElements.AllElements) ? LanveRel.Visualization.Widgets.SelectedElements.Border : IndicatorElement.SelectedElements;
                    }

                    Color previousColor = Color.Empty;

                    #region as borders

                    // A MonthBox always gets the border color, whatever parts are flagged.
                    if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Border) > 0 || oIndicatorElement is MonthBox)
                    {
                        previousColor = oIndicatorElement.BorderColor;
                        oIndicatorElement.BorderColor = borderColor;
                    }
                    #endregion
                    #region as scale fore color
                    if (oIndicatorElement is IGauge)
                    {
                        if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Scale) > 0)
                        {
                            previousColor = (oIndicatorElement as IGauge).ScaleForeColor;
                            (oIndicatorElement as IGauge).ScaleForeColor = borderColor;
                        }
                    }
                    #endregion


                    // As for back color, PreviousColor and CustomContext are written only on the
                    // first run.
                    if (!borderCommand.HasCustomContext)
                    {
                        borderCommand.PreviousColor = previousColor;

                        if (IndicatorElement.SelectedElements == LanveRel.Visualization.Widgets.SelectedElements.AllElements)
                        {
                            borderCommand.CustomContext = ((int)LanveRel.Visualization.Widgets.SelectedElements.Border).ToString();
                        }
                        else
                        {
                            borderCommand.CustomContext = ((int)IndicatorElement.SelectedElements).ToString();
                        }

                    }


                    oIndicatorElement.UpdateView();
                }
                else if (source is Prism.Runtime.AES.IntelliTheme.ChangeFontCommand)
                {
                    // Font change: the targets come from CustomContext, or from the selection,
                    // which is stored at once as the new context. ModifyFont applies the command's
                    // change to each target's current font; when several parts match, the later
                    // match decides prevFont and newFont.
                    Font newFont = null;
                    Prism.Runtime.AES.IntelliTheme.ChangeFontCommand fsourceCommand = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand);


                    LanveRel.Visualization.Widgets.SelectedElements selectedElements = IndicatorElement.SelectedElements;

                    if (fsourceCommand.HasCustomContext)
                    {
                        selectedElements = (LanveRel.Visualization.Widgets.SelectedElements)int.Parse(fsourceCommand.CustomContext);
                    }
                    else
                    {
                        selectedElements = IndicatorElement.SelectedElements;
                        fsourceCommand.CustomContext = ((int)selectedElements).ToString();
                    }

                    // Default font stays as PreviousFont when no part matched.
                    Font prevFont = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
                    if (oIndicatorElement is IGauge)
                    {
                        if ((selectedElements & SelectedElements.Scale) > 0)
                        {
                            prevFont = (oIndicatorElement as IGauge).ScaleFont;
                            newFont = (oIndicatorElement as IGauge).ScaleFont = fsourceCommand.ModifyFont((oIndicatorElement as IGauge).ScaleFont);
                        }
                        if ((selectedElements & SelectedElements.Multiplier) > 0)
                        {
                            prevFont = (oIndicatorElement as IGauge).MultiplierFont;
                            newFont = (oIndicatorElement as IGauge).MultiplierFont = fsourceCommand.ModifyFont((oIndicatorElement as IGauge).MultiplierFont);
                        }
                        // On gauges the indicator font is changed for the traffic light range or
                        // for the whole element.
                        if ((selectedElements & SelectedElements.TrafficLightRange) > 0 || selectedElements == SelectedElements.AllElements)
                        {
                            prevFont = oIndicatorElement.IndicatorFont;
                            newFont = oIndicatorElement.IndicatorFont = fsourceCommand.ModifyFont(oIndicatorElement.IndicatorFont);
                        }
                    }
                    else
                    {
                        // On non-gauges only Base or the whole element changes the indicator font.
                        if ((selectedElements & SelectedElements.Base) > 0)
                        {
                            prevFont = oIndicatorElement.IndicatorFont;
                            newFont = oIndicatorElement.IndicatorFont = fsourceCommand.ModifyFont(oIndicatorElement.IndicatorFont);
                        }
                        else if (selectedElements == SelectedElements.AllElements)
                        {
                            prevFont = oIndicatorElement.IndicatorFont;
                            newFont = oIndicatorElement.IndicatorFont = fsourceCommand.ModifyFont(oIndicatorElement.IndicatorFont);
                        }
                    }

                    // PreviousFont is written on every run, unlike the color branches, which
                    // record the previous color only on the first run.
                    fsourceCommand.PreviousFont = prevFont;


                    (ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont(newFont);

                    (ContextCommands["ChangeFontToBold"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToBoldCommand).SetFont(newFont);
                    (ContextCommands["ChangeFontToItalic"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToItalicCommand).SetFont(newFont);
                    (ContextCommands["ChangeFontToUnderline"] as Prism.Runtime.AES.IntelliTheme.ChangeFontToUnderlineCommand).SetFont(newFont);
                    (ContextCommands["ChangeFontName"] as Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand).SetFont(newFont);

                    // The key matches the ValuesFont definition that SetCommands looks up,
                    // followed by the separator constant.
                    fsourceCommand.StringData = "ValuesFont" + SEPERATE_CHARS;


                    oIndicatorElement.UpdateView();
                }
                else if (source is Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand)
                {
                    // Font color: the values or the whole element take the color, else the traffic
                    // light range; on gauges a flagged multiplier also takes it and then decides
                    // prevColor.
                    Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand fsourceCommand = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand);

                    Color fontColor = (source as Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand).NewColor;

                    LanveRel.Visualization.Widgets.SelectedElements selectedElements = IndicatorElement.SelectedElements;

                    if (fsourceCommand.HasCustomContext)
                    {
                        selectedElements = (LanveRel.Visualization.Widgets.SelectedElements)int.Parse(fsourceCommand.CustomContext);
                    }
                    else
                    {
                        selectedElements = IndicatorElement.SelectedElements;
                    }

                    Color prevColor = Color.Empty;
                    if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.IndicatorValues) > 0 || selectedElements == LanveRel.Visualization.Widgets.SelectedElements.AllElements)
                    {
                        prevColor = oIndicatorElement.IndicatorFontColor;
                        oIndicatorElement.IndicatorFontColor = fontColor;
                    }
                    else if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.TrafficLightRange) > 0)
                    {
                        prevColor = oIndicatorElement.IndicatorFontColor;
                        oIndicatorElement.IndicatorFontColor = fontColor;
                    }

                    if (oIndicatorElement is IGauge)
                    {
                        if ((selectedElements & LanveRel.Visualization.Widgets.SelectedElements.Multiplier) > 0)
                        {
                            prevColor = (oIndicatorElement as IGauge).MultiplierFontColor;
                            (oIndicatorElement as IGauge).MultiplierFontColor = fontColor;

                        }
                    }

                    // Unlike the back and border branches, the raw selection is stored even when
                    // it is AllElements.
                    if (!(source as Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand).HasCustomContext)
                    {

                        (source as Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand).PreviousColor = prevColor;
                        (source as Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand).CustomContext = ((int)IndicatorElement.SelectedElements).ToString();
                    }
                    oIndicatorElement.UpdateView();
                }
                else if (source is RefreshElementCommand)
                {
                    // A refresh command only redraws the element.
                    oIndicatorElement.UpdateView();
                }
                else if (source is BatchUpdateWidgetDataCommand)
                {
                    // Reapplies data from edited panels. The measures array receives the
                    // Background panel's sets and the gridpoints array receives the Pages panel's
                    // sets, matching Panels, where the measure sits on Pages.
                    Set[] measures = null;
                    Set[] gridpoints = null;

                    WidgetPanel[] panels = (source as BatchUpdateWidgetDataCommand).Panels;

                    for (int i = 0; i < panels.Length; i++)
                    {
                        if (panels[i].Type == PanelType.Background)
                        {
                            measures = new Set[panels[i].Sets.Count];
                            for (int j = 0; j < panels[i].Sets.Count; j++)
                            {
                                measures[j] = panels[i].Sets[j] as Set;
                            }
                        }
                        else if (panels[i].Type == PanelType.Pages)
                        {
                            gridpoints = new Set[panels[i].Sets.Count];
                            for (int j = 0; j < panels[i].Sets.Count; j++)
                            {
                                gridpoints[j] = panels[i].Sets[j] as Set;
                            }
                        }
                    }

                    IMember m = null;

                    if (gridpoints !=null && gridpoints.Length > 0)
                    {
                        // The measure is the first member of the first Pages set.
                        m = gridpoints[0].Members.Parameters[0].Value.AsIAssignable as IMember;
                    }

                    MeasuredValue mv;

                    // A query element is created when none exists so the slicers have somewhere to
                    // go.
                    if (oQueryElement == null)
                    {
                        oQueryElement = new MeasuredValue();
                    }

                    mv = oQueryElement as MeasuredValue;

                    Hashtable lret = new Hashtable();

                    IAssignableWrapper[] values = new IAssignableWrapper[measures.Length];

                    for (int k = 0, j = 0; k < measures.Length; k++)
                    {
                        values[j++] = measures[k];
                    }

                    // The background slicers are assigned before the measure is checked, so they
                    // replace the query's slicers even when no measure is given.
                    mv.Parameters[1].AssignWrappers(values);

                    // With a measure, the value scopes become a single entry keyed by the member's
                    // UniqueID; the ValueScopes setter also sets DataSourceDID. The document is
                    // then renamed to the member caption without undo and refreshed with a data
                    // source update.
                    if (m != null)
                    {
                        mv.Parameters[0].Assign(m);

                        lret.Add(m.UniqueID, oQueryElement);

                        ValueScopes= lret;

                        RenameDocumentCommand cmd = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
                        cmd.SupportUndo = false;
                        cmd.Execute(m.Caption, true);

                        RefreshCommand refCmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                        refCmd.UpdatePrismMetadata = false;
                        refCmd.IsUpdatingDatasource = true;
                        refCmd.Execute();
                    }
                    else
                    {
                        // Slicers without a measure only bring up a message; with no sets at all
                        // the data source, the scopes and the element values are cleared and the
                        // element redrawn.
                        if (measures.Length > 0)
                            MessageBox.Show("You must set measure before applying data to this indicator!", "No measure was set");
                        else
                        {
                            DataSourceDID = null;
                            ValueScopes.Clear();
                            IndicatorElement.Values = new double[0];
                            IndicatorElement.UpdateView();
                        }
                    }

                }
                else if (source is EndUpdateCommand)
                {
                    // After an update batch ends, the formula preview is reloaded for the possibly
                    // changed query.
                    LoadFormulaEditor();
                }
            }
            base.OnCommandExecutionFinished(source, e);
        }

        // Separator appended after ValuesFont in the font command's StringData.
        public const string SEPERATE_CHARS = "~=~";
        // Keyed by member UniqueID in the batch handler and by slicer UniqueID in the Set setter;
        // the values are MeasuredValue objects.
        protected Hashtable oValueScopes = new Hashtable();
        private IIndicator oIndicatorElement;
        private string oGridID;




        private bool oThresholdAutoRangeValues = true;
        // Range scheme name, starting as "None"; the IndicatorElement setter can move it to
        // "Custom".
        protected string oRangesSceame = "None";
        private bool oShouldRefreshData = true;

        /// <summary>
        /// Formats the values with the current value mask
        /// </summary>
        /// <returns></returns>
        internal string[] MaskValues(double[] originalValues)
        {
            // Formats each value with the current mask, creating a number mask first if needed.
            // Values are turned into strings with the serialization culture before masking, so the
            // mask sees the same text on any locale; the result has one string per input value.
            if (oValueMask == null)
            {
                oValueMask = ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Number);
                (oValueMask as NumberMask).DecimalPlaces = ValueMaskDecimalPlaces;
            }

            string[] retVal = new string[originalValues.Length];

            for (int i = 0; i < originalValues.Length; i++)
            {
                retVal[i] = oValueMask.GetValue(originalValues[i].ToString(CommonConstants.Serialization_Culture));
            }

            return retVal;
        }

        public void GridDataPopulationDone(object sender, EventArgs e)
        {
            oIndicatorElement.Values = new double[] { 40 };
        }

        // Identifier stored for other code; this class only holds it.
        public string GridID
        {
            get
            {
                return oGridID;
            }
            set
            {
                oGridID = value;
            }
        }

        // The set that provides the indicator's measure.
        public virtual Set Set
        {
            get
            {
                return oSet;
            }
            // A non-null set starts a single value scope when there is none, or replaces the
            // scopes when the set's data source differs from DataSourceDID; the same data source
            // keeps the existing scopes.
            set
            {
                oSet = value;
                if (oSet != null)
                {
                    if (ValueScopes.Count == 0)
                    {
                        ValueScopes.Add(oSet.Slicer.UniqueID, new MeasuredValue());
                        DataSourceDID = oSet.Dimensionality.ParentDataSource.Tag;

                    }
                    else
                    {

                        if (!DataSourceDID.Equals(oSet.Dimensionality.ParentDataSource.Tag.ToString()))
                        {
                            ValueScopes.Clear();
                            ValueScopes.Add(oSet.Slicer.UniqueID, new MeasuredValue());
                            DataSourceDID = oSet.Dimensionality.ParentDataSource.Tag;
                        }

                    }

                }

                // Only the first scope is touched. A set's member becomes its measure, the
                // document takes the member caption and the query is rebuilt; a null set clears
                // the query and the scopes and shows a single 0, since new double[1] is {0}.
                IDictionaryEnumerator enums = oValueScopes.GetEnumerator();

                while (enums.MoveNext())
                {
                    MeasuredValue measured = enums.Value as MeasuredValue;

                    if (oSet != null)
                    {
                        IMember m = oSet.Slicer.Parameters[0].Value.AsIAssignable as IMember;
                        measured.Parameters[0].Assign(m);

                        RenameDocumentCommand cmd = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
                        cmd.SupportUndo = false;
                        cmd.Execute(m.Caption, true);
                        CreateQuery(false, false);
                        break;

                    }
                    else
                    {
                        oQueryElement = null;
                        oValueScopes.Clear();
                        UpdateIndicatorValues(new double[1]);
                        break;
                    }

                }
                // Listeners are told the metadata changed on every assignment, including null and
                // when there were no scopes.
                this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
            }
        }
        protected Set oSet;

        #region Implementation of IDatasourceConsumer

        public string DataSourceDID
        {
            get { return oDataSourceDID; }
            set { oDataSourceDID = value; }
        }

        // Looked up through the data source manager on each access, not cached.
        public DataSourceDocument DataSourceDocument
        {
            get { return InformationSourceManagerDocument.GetManager().GetDataSource(this); }
        }

        #endregion

        private string oDataSourceDID;

        // Reports false on every read and ignores assignments.
        public bool Enabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #region IMetadataUpdateable Members

        // Builds a new dictionary on each read with every metadata object the widget depends on:
        // the value scopes, the single slicer of the query when it has one row with one slicer,
        // and the static and dynamic background input data.
        public virtual IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                AssignableDictionary _dictionary = new AssignableDictionary();

                IDictionaryEnumerator enums = ValueScopes.GetEnumerator();

                while (enums.MoveNext())
                {
                    _dictionary.Add(enums.Value as IAssignable);
                }
                if (oQueryElement != null)
                {
                    Prism.Libraries.QuestionComposition.Data.Query q = oQueryElement.GetQueryObject();

                    if (q != null && q.Rows.Count == 1 && q.Rows[0].Slicers.Count == 1)
                    {
                        _dictionary.Add(q.Rows[0].Slicers[0]);
                    }
                }
                if (oInputs[PanelType.Background].StaticInput.HasData)
                {
                    _dictionary.AddRangeAndIgnore(oInputs[PanelType.Background].StaticInput.Data);
                }
                if (oInputs[PanelType.Background].DynamicInput.HasData)
                {
                    _dictionary.AddRangeAndIgnore(oInputs[PanelType.Background].DynamicInput.Data);
                }

                return _dictionary;
            }
        }

        // Replaces each value scope whose UniqueID appears in the updated metadata, keeping its
        // key, then rebuilds the query, raises the metadata-changed command and, when the
        // arguments ask for it, requeries.
        public virtual void UpdateMetadata(MetadataUpdateArgs args)
        {
            IDictionaryEnumerator enums = ValueScopes.GetEnumerator();

            if (enums != null)
            {
                // Replacements are collected first because a Hashtable cannot be modified while it
                // is being enumerated.
                Dictionary<object, object> li = new Dictionary<object, object>();

                while (enums.MoveNext())
                {
                    IAssignable measured = enums.Value as IAssignable;
                    if (args.UpdatedMetadata.Contains(measured.UniqueID))
                    {
                        li.Add(enums.Key, args.UpdatedMetadata[measured.UniqueID]);
                    }
                }

                if (li.Count > 0)
                {
                    foreach (KeyValuePair<object, object> pair in li)
                    {
                        // Remove then Add keeps the old key with the updated object.
                        ValueScopes.Remove(pair.Key);
                        ValueScopes.Add(pair.Key, pair.Value);
                    }
                }
            }

            // The query is rebuilt even when no scope changed.
            CreateQuery(true, true);
            this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();

            if (args.ExecuteQuery)
            {
                RefreshCommand refCmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                refCmd.UpdatePrismMetadata = false;
                refCmd.IsUpdatingDatasource = true;
                refCmd.Execute();
            }
        }

        #endregion

        // Passes the base definitions through unchanged.
        public override ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                return base.BodyColorDefs;
            }
        }

        // Saves the whole document state to a temporary file and returns its id; assigning an id
        // reads that file back into this document. The loop draws a new GUID until the id is not
        // already in the temporary store.
        public virtual string CurrentState
        {
            get
            {
                TemporaryFilesDocument tempFiles = ApplicationInstance.Instance.TemporaryFilesDocument;

                string docId = Guid.NewGuid().ToString();

                while (tempFiles.Contains(docId))
                    docId = Guid.NewGuid().ToString();

                Stream stream = tempFiles.BeginWrite(docId);

                // The writer serializes this document into the stream opened above, and EndWrite
                // completes the file before the id is returned.
                IndicatorDocumentWriter datasetWriter = new IndicatorDocumentWriter(Guid.NewGuid().ToString(), this, false);

                datasetWriter.Serialize(stream, false);

                tempFiles.EndWrite(docId);
                return docId;
            }
            set
            {
                IndicatorDocumentReader dsr = new IndicatorDocumentReader(Guid.NewGuid().ToString(), _env);
                // Values are applied through SetDummyDocValues with ShouldSetDocumentValues off
                // rather than by building a new document.
                dsr.ShouldSetDocumentValues = false;
                TemporaryFilesDocument temporaryFiles = ApplicationInstance.Instance.TemporaryFilesDocument;

                Stream attribute = temporaryFiles.BeginRead(value);
                XmlTextReader xtReader = new XmlTextReader(attribute);
                // With no XmlResolver, the reader resolves no external resources named in the XML.
                xtReader.XmlResolver = null;
                // Moves the reader onto the first node before handing it over.
                xtReader.Read();
                dsr.SetDummyDocValues(this, xtReader);

                temporaryFiles.EndRead(value);
            }
        }


        // Reports true on every read.
        public virtual bool AutoRefreshOnSetAssignment
        {
            get
            {
                return true;
            }
        }
    }
}
