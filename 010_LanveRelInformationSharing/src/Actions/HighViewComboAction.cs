/*
 * Builds a comparison of measures between two scopes and pushes it into output widgets. For each
 * input measure, GetColumnMeasures makes an "A" calculated member over scope1 and a "B" member
 * over scope2. It can add a "diff%" member and one member per custom formula, each built from a
 * formula that binds "a" and "b" to those two members. GetScope flattens the widget-scope sets.
 * ApplyDataOnOutputs writes the measures into the "columns" panel and the scope into the "bg"
 * panel of each output widget it can handle. ExecutionBody runs these three steps in order and
 * then refreshes the changed widgets' state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Actions
{
    [DeclareResult(IntelliValueType.MemberSet)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    public class HighViewComboAction : DataboundActionBase
    {
        /// <summary>
        /// Registers eight parameters in code rather than through attributes. The properties below
        /// look them up by these same string keys.
        /// </summary>
        public HighViewComboAction(Runtime.AES.Host.Environment env)
            : base(env)
        {
            Caption = "Combo Action";
            Tooltip = "Custom action to compare measure performance for different members.";

            AddParameter(new IntelliParameter(env, this, "measures", "Measures", "measures to apply on columns", IntelliValueType.MemberSet, true, false));
            AddParameter(new IntelliParameter(env, this, "scope1", "Measure Scope1", "first group of widgets to affect measures.", IntelliValueType.MemberSet, true, false));
            AddParameter(new IntelliParameter(env, this, "scope2", "Measure Scope2", "second group of widgets to affect measures.", IntelliValueType.MemberSet, true, false));
            AddParameter(new IntelliParameter(env, this, "showDiff", "Show Difference", "Un/Check to create different between generated measures.", IntelliValueType.Bool, true, false));
            AddParameter(new IntelliParameter(env, this, "customCalculations", "Custom Calculations", "", IntelliValueType.String, true, false));
            AddParameter(new IntelliParameter(env, this, "customCalculationsCaptions", "Custom Calculations Captions", "", IntelliValueType.String, true, false));
            // Only widgetScope and outputWidgets are multi-valued; the other six parameters take a
            // single value.
            AddParameter(new IntelliParameter(env, this, "widgetScope", "Widget Scope", "widgets to affect the output widgets scope.", IntelliValueType.MemberSet, isRequired: true, isMultiValue: true));
            AddParameter(new IntelliParameter(env, this, "outputWidgets", "Output Widgets", "", IntelliValueType.WidgetsSet, isRequired: true, isMultiValue: true));
        }

        public IntelliParameter CustomCalculationsParameter { get { return Parameters["customCalculations"]; } }
        public IntelliParameter CustomCalculationsCaptionsParameter { get { return Parameters["customCalculationsCaptions"]; } } 
        public IntelliParameter ShowDiffParameter { get { return Parameters["showDiff"]; } }
        public IntelliParameter OutputWidgetsParameter { get { return Parameters["outputWidgets"]; } }
        public IntelliParameter MeasuresParameter { get { return Parameters["measures"]; } }
        public IntelliParameter Scope1Parameter { get { return Parameters["scope1"]; } }
        public IntelliParameter WidgetScopeParameter { get { return Parameters["widgetScope"]; } }
        public IntelliParameter Scope2Parameter { get { return Parameters["scope2"]; } }

        /// <summary>
        /// returns the assignables of the measures the were assigned as a parameter.
        /// </summary>
        public IEnumerable<IMember> InputMeasures
        {
            // Returns an empty list in these cases: the parameter is empty, no SetCollection
            // resolves, the collection is empty, or its first set is not a group from a Measure
            // dimension. Only the first set of the collection is read.
            get
            {
                if (MeasuresParameter.IsEmpty)
                {
                    return new List<IMember>(0);
                }
                SetCollection valueMSS = MeasuresParameter.ResolvedValues.OfType<SetCollection>().FirstOrDefault();
                if (valueMSS == null || valueMSS.IsEmpty || !valueMSS[0].IsGroup || valueMSS[0].Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    return new List<IMember>(0);
                }
                return valueMSS[0].Members.Members.OfType<IMember>();
            }
        }

        /// <summary>
        /// Returns null when there are no input measures. ApplyDataOnOutputs treats null as
        /// "nothing to apply".
        /// </summary>
        public Set GetColumnMeasures()
        {
            //measure A
            IEnumerable<IMember> measures = InputMeasures;
            if(measures.Count() == 0)
            {
                return null;
            }

            // Each scope becomes one flat collection of all sets from all resolved collections. It
            // is passed whole as the context of every measure.
            SetCollection set1 = new SetCollection(from sets in Scope1Parameter.ResolvedValues.OfType<SetCollection>() from set in (System.Collections.Generic.IEnumerable<Set>)sets select set);
            SetCollection set2 = new SetCollection(from sets in Scope2Parameter.ResolvedValues.OfType<SetCollection>() from set in (System.Collections.Generic.IEnumerable<Set>)sets select set);
            // The default of true applies only when the parameter is missing. If it is present but
            // resolves no bool, FirstOrDefault gives false.
            bool showDiff = true;
            if (Parameters.Contains("showDiff"))
            {
                showDiff = ShowDiffParameter.ResolvedValues.OfType<bool>().FirstOrDefault();
            }
            string formulas = string.Empty;
            if (Parameters.Contains("customCalculations"))
            {
                // This can be null when no string resolves, which the later IsNullOrEmpty check
                // treats the same as empty.
                formulas = CustomCalculationsParameter.ResolvedValues.OfType<string>().FirstOrDefault();
            }
            string formulaCaptions = string.Empty;
            if (Parameters.Contains("customCalculationsCaptions"))
            {
                formulaCaptions = CustomCalculationsCaptionsParameter.ResolvedValues.OfType<string>().FirstOrDefault();
            }

            List<IMember> combinedMeasures = new List<IMember>();

            // Each measure adds A, B, an optional diff and one member per custom formula. For
            // example, 2 measures with showDiff on and 2 formulas give 2 × (2 + 1 + 2) = 10
            // members.
            foreach (IMember measure in measures)
            {
                IDimension measureParentDimension = measure.ParentDimension;

                // The unique name is set to the caption, for example "Sales A" for a measure
                // captioned "Sales". This is the name the formulas resolve the member by.
                CalculatedMember measureA = CMTools.CreateMeasuredValueCM(set1, measure, measure.Caption + " A", measure.ParentDimension);
                measureA.UniqueName = measureA.Caption;

                CalculatedMember measureB = CMTools.CreateMeasuredValueCM(set2, measure, measure.Caption + " B", measure.ParentDimension);
                measureB.UniqueName = measureB.Caption;
                
                combinedMeasures.Add(measureA);
                combinedMeasures.Add(measureB);
                if(showDiff)
                {
                    // The relative change of A over B: with a = 120 and b = 100 it gives (120 −
                    // 100) / 100 = 0.2.
                    string fomula = "([a]-[b])/[b]";
                    CalcParseTree cpt = new CalcParseTree(measure.ParentDataSource);
                    // The letters in the formula text bind to clones of A and B.
                    cpt.BoundObjectDefinitions.Add("a", measureA.DeepClone(true));
                    cpt.BoundObjectDefinitions.Add("b", measureB.DeepClone(true));
                    cpt.FormulaString.Insert(0, fomula);

                    // The ID joins A's and B's unique IDs. The caption is "diff%" for every
                    // measure.
                    CalculatedMember diff = new CalculatedMember(measureParentDimension.LastLevel, measureA.UniqueID + measureB.UniqueID, "diff%");

                    // Stamped with the current UTC time in ticks.
                    diff.LastModified = DateTime.Now.ToUniversalTime().Ticks;
                    diff.Formula = cpt.Build();
                    combinedMeasures.Add(diff);
                }
                if (!string.IsNullOrEmpty(formulas))
                {
                    // Formulas are separated by ';', and each one becomes its own member. Captions
                    // are matched to formulas by position.
                    string[] formulaArray = formulas.Split(';');
                    string[] captionArray = null;
                    // With no captions, each formula's text is its caption. If there are fewer
                    // captions than formulas, the missing ones are filled with formula text, for
                    // example formulas "x;y;z" with captions "P;Q" give "P;Q;z". If there are more
                    // captions than formulas, every caption is discarded and the formula texts are
                    // used.
                    if (string.IsNullOrEmpty(formulaCaptions))
                    {
                        captionArray = formulaArray;
                    }
                    else
                    {
                        captionArray = formulaCaptions.Split(';');

                        if (captionArray.Length < formulaArray.Length )
                        {
                            var l = captionArray.ToList();
                            for(int i = captionArray.Length; i < formulaArray.Length; i++)
                            {
                                l.Add(formulaArray[i]);
                            }

                            captionArray = l.ToArray();
                        }
                        else if( captionArray.Length > formulaArray.Length)
                        {
                            captionArray = formulaArray;
                        }
                    }

                    // Each formula gets a fresh parse tree. Adding the formula text to the ID
                    // keeps members from different formulas of the same measure apart.
                    for (int i = 0; i < formulaArray.Length; i++)
                    {
                        CalcParseTree cpt = new CalcParseTree(measure.ParentDataSource);
                        cpt.BoundObjectDefinitions.Add("a", measureA.DeepClone(true));
                        cpt.BoundObjectDefinitions.Add("b", measureB.DeepClone(true));
                        cpt.FormulaString.Insert(0, formulaArray[i]);

                        CalculatedMember diff = new CalculatedMember(measureParentDimension.LastLevel, measureA.UniqueID + measureB.UniqueID + formulaArray[i], captionArray[i]);

                        diff.LastModified = DateTime.Now.ToUniversalTime().Ticks;
                        diff.Formula = cpt.Build();
                        combinedMeasures.Add(diff);
                    }
                }
                
            }

            // All generated members are wrapped in one set named "measures", which becomes the
            // column content of every output widget.
            return new Set(MSTools.Create(combinedMeasures), "measures");
        }

        /// <summary>
        /// Flattens every set of every resolved widget-scope collection into one sequence.
        /// </summary>
        public IEnumerable<Set> GetScope()
        {
            IEnumerable<Set> scope = from sets in WidgetScopeParameter.ResolvedValues.OfType<SetCollection>() from set in (System.Collections.Generic.IEnumerable<Set>)sets select set;
            if (scope == null)
            {
                return new List<Set>(0);
            }
            return scope;
        }

        /// <summary>
        /// Returns no widgets when there are no measures. For each output widget, a chart is
        /// redirected to its linked grid document, and other widgets are used only if they
        /// implement IWidgetV2. A widget that meets neither condition, or a chart with no linked
        /// grid, is skipped.
        /// </summary>
        public IEnumerable<IWidget> ApplyDataOnOutputs(Set measuresSet, IEnumerable<Set> scope)
        {
            if (measuresSet == null || scope == null)
            {
                return new List<IWidget>(0);
            }

            List<IWidget> changedWidgets = new List<IWidget>();
            foreach (IWidget widget in OutputWidgetsParameter.ResolvedValues.OfType<IWidget>())
            {
                IWidget workingWidget = widget;
                IWidgetV2 widgetAsV2 = widget as IWidgetV2;
                if (widget is ChartDocument)
                {
                    widgetAsV2 = (((ChartDocument)widget).LinkedGridDocument);
                }
                if (widgetAsV2 != null)
                {
                    if (measuresSet != null)
                    {
                        // The columns panel gets a single deep clone of the measure set, made
                        // separately for each widget.
                        widgetAsV2.Data.Panels["columns"].Set(Runtime.Base.Tools.Collections.CreateList<IAssignable>(((Set)measuresSet.DeepClone(true))));
                    }
                    if (scope != null)
                    {
                        // The bg panel is replaced with clones of all scope sets.
                        widgetAsV2.Data.Panels["bg"].Set(scope.Select(set => set.DeepClone(true)));
                    }
                    // The original widget is recorded, not the grid it was redirected to, so a
                    // chart is the item that gets refreshed.
                    changedWidgets.Add(workingWidget);
                }
            }
            return changedWidgets;
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            Set measuresSet = GetColumnMeasures();
            IEnumerable<Set> sets = GetScope();
            IEnumerable<IWidget> widgets = ApplyDataOnOutputs(measuresSet, sets);
            // Only the widgets returned by ApplyDataOnOutputs go through the state-only update.
            RefreshCommand.ExecuteUpdateStateOnly(IntelliAppHost.IntelliApp, widgets);

            return new ActionResult(this, true);
        }
    }
}
