/*
 * A SyntaxEditor subclass for editing UAL formula text. It draws two kinds of span marks: red wavy
 * "Syntax error" indicators that build up until ClearErrorIndicators drops their layer, and a
 * single yellow "Measure" highlight drawn by CustomSpanIndicator. It finds the offset of the
 * function around the caret by asking FormulaString about token offsets. Its Add* methods register
 * sets, dimensions, members, levels and calculated members under bracketed keys, either in the UAL
 * cache map of the document found for DataSource or in a CalculationFormula's BoundObjects, where
 * UpdateUALFormulaCacheWithNewElement may rename a key that clashes. WndProc can hand focus back
 * to the editor when it moves to a window under the same root or to the stored smart tag handle.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ActiproSoftware.SyntaxEditor;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Common.Drawing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Management.Types;
using static Prism.Libraries.QuestionComposition.Management.UALIntelliSense;

#endregion Using directives

namespace LanveRel.UALFormulaEditor
{
    #region UALTextBox: ActiproSoftware.SyntaxEditor.SyntaxEditor

    public class UALTextBox : ActiproSoftware.SyntaxEditor.SyntaxEditor
    {
        #region Variables, members, events, properties

        /// <summary>
        /// Designer container, created in InitializeComponent and disposed in Dispose only when
        /// disposing is true.
        /// </summary>
        System.ComponentModel.Container components;

        //This Dict holds the tokens in the UAL language file which are constants(which behave like functions with no args) and should be in the
        //UALSemantics.
        protected System.Collections.Hashtable constants = new System.Collections.Hashtable();

        /// <summary>
        /// Used by UpdateUALCacheWithNewElement to look up the DataSourceDocument through the
        /// manager, so it must be assigned before any Add* overload that writes to the UAL cache.
        /// </summary>
        protected DataSource dataSource;

        /// <summary>
        /// Queried by GetIntelliSenseInfoTipPosition for function info at offsets; that method
        /// dereferences it without a null check, so it must be assigned first.
        /// </summary>
        protected FormulaString formulaString;

        #region SmartTagHandle

        /// <summary>
        /// Compared in WndProc with the root ancestor of the window gaining focus; it is
        /// IntPtr.Zero until SetSmartTagHandle is called.
        /// </summary>
        private IntPtr _smartTagHandle;

        #endregion SmartTagHandle

        #region FocusLocked

        /// <summary>
        /// Read in WndProc on WM.KILLFOCUS to decide whether focus is taken back; UnLockFocus
        /// resets it to false.
        /// </summary>
        private bool _focusLocked;

        #endregion FocusLocked

        #region DataSource

        /// <summary>
        /// Gets or sets a DataSource associated with the UALTextBox
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.DataSource DataSource
        {
            get
            {
                return dataSource;
            }

            set
            {
                dataSource = value;
            }
        }

        #endregion DataSource

        #region FormulaString

        /// <summary>
        /// gets or sets a FormulaString associated with the UALTextBox
        /// </summary>
        public Prism.Libraries.QuestionComposition.Parsing.Calculations.FormulaString FormulaString
        {
            get
            {
                return formulaString;
            }

            set
            {
                formulaString = value;
            }
        }

        #endregion FormulaString

        /// <summary>
        /// Gets or sets a hastable containing all the constants in ALANGUAGE or UAL.
        /// </summary>
        public System.Collections.Hashtable Constants
        {
            get
            {
                return constants;
            }
            set
            {
                constants = value;
            }
        }
        #endregion Variables, members, events, properties

        #region UALTextBox()

        public UALTextBox()
        {
            // This call is required by the Win Form Designer.
            InitializeComponent();
        }

        #endregion UALTextBox()

        #region ClearErrorIndicators()

        /// <summary>
        /// Removes the whole "Syntax error" layer, so the next AddErrorIndicator builds a new one,
        /// and resets the margin mark colour of every line; painting is suspended so the changes
        /// are drawn once.
        /// </summary>
        public void ClearErrorIndicators()
        {
            base.SuspendPainting();

            // The layer is looked up before the Contains check, but Remove runs only when the
            // layer is present, so an absent layer leaves the document unchanged.
            SpanIndicatorLayer syntaxErrorLayer = base.Document.SpanIndicatorLayers["Syntax error"];
            if (Document.SpanIndicatorLayers.Contains("Syntax error"))
                Document.SpanIndicatorLayers.Remove(syntaxErrorLayer);

            DocumentLine documentLine = null;
            for (int i = 0; i < Document.Lines.Count; i++)
            {
                documentLine = Document.Lines[i];
                // Every line gets the same theme colour, entry 3 of
                // Office2007GroupHighlightColors, which replaces any mark set earlier.
                documentLine.SelectionMarginMarkColor = ThemedColors.Office2007GroupHighlightColors[3];
            }
            base.ResumePainting();
        }

        #endregion ClearErrorIndicators()

        #region AddErrorIndicator()

        /// <summary>
        /// Puts a single yellow CustomSpanIndicator on the "Measure" layer (priority 900) and keeps
        /// the hint text in its Tag; because an existing layer is cleared first, only the latest
        /// measure range stays highlighted.
        /// </summary>
        public void AddMeasureIndicator(ActiproSoftware.SyntaxEditor.TextRange textRange, string hintMsg)
        {
            string layerName = "Measure";
            int layerPriority = 900;

            SpanIndicator infoIndicator =
                new CustomSpanIndicator(System.Drawing.Color.Yellow);

            infoIndicator.Tag = hintMsg;

            SpanIndicatorLayer infoLayer = base.Document.SpanIndicatorLayers[layerName];
            if (infoLayer == null)
            {
                infoLayer = new SpanIndicatorLayer(layerName, layerPriority);

                base.Document.SpanIndicatorLayers.Add(infoLayer);
            }
            else
            {
                infoLayer.Clear();
            }

            //remove overlapping errTokens(ie, a word with more than 1 error)
            //by not adding the second indicator
            if (infoLayer.OverlapsWith(textRange))
            {
                return;
            }

            infoLayer.Add(infoIndicator, textRange);
        }

        /// <summary>
        /// Adds a red wavy indicator carrying errMsg in its Tag to the "Syntax error" layer, which
        /// is created on first use with priority 900; the layer is not cleared here, so errors
        /// build up until ClearErrorIndicators.
        /// </summary>
        public void AddErrorIndicator(ActiproSoftware.SyntaxEditor.TextRange textRange, string errMsg)
        {
            string layerName = "Syntax error";
            int layerPriority = 900;

            SpanIndicator errorIndicator = new WaveLineSpanIndicator(Color.Red);
            errorIndicator.Tag = errMsg;

            SpanIndicatorLayer errorLayer = base.Document.SpanIndicatorLayers[layerName];
            if (errorLayer == null)
            {
                errorLayer = new SpanIndicatorLayer(layerName, layerPriority);

                base.Document.SpanIndicatorLayers.Add(errorLayer);
            }

            //remove overlapping errTokens(ie, a word with more than 1 error)
            //by not adding the second indicator
            if (errorLayer.OverlapsWith(textRange))
            {
                return;
            }

            errorLayer.Add(errorIndicator, textRange);
        }

        #endregion AddErrorIndicator()

        #region GetStatementBeginPosition()

        //find the position of beginning of the statement the caret is in
        //ie, find the position of a left paren
        //returns -1 else
        public int GetIntelliSenseInfoTipPosition()
        {
            // Returns the caret offset when function info exists there; otherwise it steps back
            // one token at a time and returns the start offset of the first token that has
            // function info, or -1 once the stream reaches offset 0 with no match.
            FormulaStringFunctionInfo fi = null;

            //go to selected view
            TextStream stream = base.Document.GetTextStream(base.SelectedView.Selection.FirstOffset);

            //check to see if the caret is in a function
            //is the selection on a left paren?
            fi = formulaString.GetFunctionInfoAtOffset(
                base.SelectedView.Selection.FirstOffset);
            if (fi != null)
                return base.SelectedView.Selection.FirstOffset;

            //search back, looking for a left paren
            //continue until the beginning of the token stream
            while (stream.Offset > 0)
            {
                stream.GoToPreviousToken();

                fi = formulaString.GetFunctionInfoAtOffset(stream.Token.StartOffset);
                if (fi != null)
                    return stream.Token.StartOffset;
            }

            //didnt find anything
            return -1;
        }

        #endregion GetStatementBeginPosition()

        #region Dispose(bool disposing)

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from the finalizer, and
        /// then always lets the base editor release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Dispose(bool disposing)

        #region InsertFunction(string functionExpression)

        /// <summary>
        /// Inserts at the first offset of the selection; any selected text stays in place and the
        /// new text goes in front of it.
        /// </summary>
        public void InsertFunction(string functionExpression)
        {
            base.Document.InsertText(
                DocumentModificationType.DocumentExtension,
                base.SelectedView.Selection.FirstOffset,
                functionExpression
                );
        }

        #endregion InsertFunction(string functionExpression)

        #region AddSet(Set iSet)

        /// <summary>
        /// Wraps the caption in brackets unless it already starts with '[', stores the set in the
        /// data source UAL cache under that key, and returns the set's Key rather than the
        /// bracketed caption; an empty caption throws at tmp[0].
        /// </summary>
        public string AddSet(Set iSet)
        {
            string tmp;

            tmp = iSet.Caption;

            if (tmp[0] != '[')
                tmp = "[" + tmp + "]";

            UpdateUALCacheWithNewElement(iSet, tmp);

            return iSet.Key.ToString();
        }

        /// <summary>
        /// Unlike the collection overloads, this one always binds into formula.BoundObjects,
        /// whether or not HasBoundObjects is true, and returns the key actually used, which may
        /// have been renamed.
        /// </summary>
        public string AddSet(Set iSet, CalculationFormula formula)
        {
            string tmp;

            tmp = iSet.Caption;

            if (tmp[0] != '[')
                tmp = "[" + tmp + "]";

            return UpdateUALFormulaCacheWithNewElement(formula, iSet, tmp);
        }

        #endregion AddSet(Set iSet)

        #region AddSets(SetReadOnlyCollection sets)

        /// <summary>
        /// Skips sets with empty captions, removes the bare caption from constants so that name is
        /// no longer held as a constant, then caches the set under its bracketed key; for example,
        /// caption Top removes constants["Top"] and caches "[Top]".
        /// </summary>
        public void AddSets(SetReadOnlyCollection sets)
        {
            string tmp = string.Empty;

            for (int i = 0; i < sets.Count; i++)
            {
                tmp = sets[i].Caption;

                if (tmp == "" || tmp == String.Empty)
                    continue;

                // The constants lookup uses the caption before bracketing, so "Top" is removed
                // while an entry "[Top]" would be left.
                if (constants.ContainsKey(tmp))
                    constants.Remove(tmp);

                if (tmp[0] != '[')
                    tmp = "[" + tmp + "]";

                UpdateUALCacheWithNewElement(sets[i], tmp);
            }
        }

        /// <summary>
        /// Chooses per set between formula binding and the data source cache depending on
        /// formula.HasBoundObjects; any key renamed by the formula binding is not returned.
        /// </summary>
        public void AddSets(SetReadOnlyCollection sets, CalculationFormula formula)
        {
            string tmp = string.Empty;

            for (int i = 0; i < sets.Count; i++)
            {
                tmp = sets[i].Caption;

                if (tmp == "" || tmp == String.Empty)
                    continue;

                if (constants.ContainsKey(tmp))
                    constants.Remove(tmp);

                if (tmp[0] != '[')
                    tmp = "[" + tmp + "]";

                if (formula.HasBoundObjects)
                    UpdateUALFormulaCacheWithNewElement(formula, sets[i], tmp);
                else
                    UpdateUALCacheWithNewElement(sets[i], tmp);
            }
        }

        #endregion AddSets(SetReadOnlyCollection sets)

        #region AddDimension(IDimension dimension)

        /// <summary>
        /// The caption is always wrapped in brackets here, without the '[' check that AddSet makes.
        /// </summary>
        public void AddDimension(IDimension dimension)
        {
            UpdateUALCacheWithNewElement(dimension, "[" + ((IMetadataElement)dimension).Caption + "]");
        }

        /// <summary>
        /// Builds the key from MetadataCaptions.ResolveDimensionCaption instead of Caption and
        /// returns the key under which the dimension was registered, renamed if the formula binding
        /// changed it.
        /// </summary>
        public string AddDimension(IDimension dimension, CalculationFormula formula)
        {
            string tmp = '[' + MetadataCaptions.ResolveDimensionCaption(dimension) + ']';

            if (formula.HasBoundObjects)
                tmp = UpdateUALFormulaCacheWithNewElement(formula, (IMetadataElement)dimension, tmp);
            else
                UpdateUALCacheWithNewElement(dimension, tmp);

            return tmp;
        }

        #endregion AddDimension(IDimension dimension)

        #region AddMember(IMember member)

        public void AddMember(IMember member)
        {
            string tmp = "[" + ((IMetadataElement)member).Caption + "]";

            UpdateUALCacheWithNewElement(member, tmp);
        }

        /// <summary>
        /// Returns the bracketed caption, or the renamed key when the formula already has bound
        /// objects and the caption clashes with another element.
        /// </summary>
        public string AddMember(IMember member, CalculationFormula formula)
        {
            string tmp = "[" + ((IMetadataElement)member).Caption + "]";

            if (formula.HasBoundObjects)
                tmp = UpdateUALFormulaCacheWithNewElement(formula, member, tmp);
            else
                UpdateUALCacheWithNewElement(member, tmp);

            return tmp;
        }

        #endregion AddMember(IMember member)

        #region AddLevel(ILevel level)

        public void AddLevel(ILevel level)
        {
            string tmp = "[" + ((IMetadataElement)level).Caption + "]";

            UpdateUALCacheWithNewElement(level, tmp);
        }

        /// <summary>
        /// Same pattern as AddMember: cache directly when the formula has no bound objects,
        /// otherwise bind and return the possibly renamed key.
        /// </summary>
        public string AddLevel(ILevel level, CalculationFormula formula)
        {
            string tmp = "[" + ((IMetadataElement)level).Caption + "]";

            if (formula.HasBoundObjects)
                tmp = UpdateUALFormulaCacheWithNewElement(formula, level, tmp);
            else
                UpdateUALCacheWithNewElement(level, tmp);

            return tmp;
        }

        #endregion AddLevel(ILevel level)

        #region AddGeneralElement(IGeneralElement ge)

        /// <summary>
        /// Insert-or-replace on the UAL cache map shared by the data source document; the last
        /// element stored under a key wins, and the branch has the same effect as assigning through
        /// the indexer.
        /// </summary>
        public void UpdateUALCacheWithNewElement(IMetadataElement ualElement, string key)
        {
            DataSourceDocument sourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(this.DataSource);

            Dictionary<string, IMetadataElement> localDict = sourceDocument.UALCache.Map;

            IMetadataElement original_ge = null;

            if (!localDict.TryGetValue(key, out original_ge))
            {
                localDict.Add(key, ualElement);
            }
            else
            {
                localDict[key] = ualElement;
            }
        }

        /// <summary>
        /// Binds ualElement into formula.BoundObjects under key and returns the key used. If key
        /// already holds an IMetadataElement with a different UniqueName, the key is rebuilt by
        /// element type; for example, a level captioned Sales that clashes with "[Sales]" is bound
        /// as "[Sales level]", and a member becomes "[ParentDimensionCaption].[Sales]".
        /// </summary>
        public string UpdateUALFormulaCacheWithNewElement(CalculationFormula formula, IMetadataElement ualElement, string key)
        {
            IMetadataElement original_ge = null;

            if (formula.BoundObjects.Contains(key))
            {
                // A bound object that is not an IMetadataElement gives null here, so it is treated
                // like a free key and simply replaced below.
                original_ge = formula.BoundObjects[key] as IMetadataElement;
            }

            if (original_ge != null)
            {
                // we found an object witht the same "key"... let's check for uniqueness
                if (ualElement.UniqueName != original_ge.UniqueName)
                {
                    // The rebuilt keys use the element's raw Caption, not the incoming key, and
                    // they are not checked for being free, so an object already bound under the
                    // rebuilt key is overwritten below.
                    if (ualElement is IMember || ualElement is CalculatedMember)
                    {
                        key = @"[" + ((ualElement as IMember).ParentDimension as IMetadataElement).Caption + @"].[" + ualElement.Caption + @"]";
                    }
                    else if (ualElement is IDimension)
                    {
                        key = @"[" + ualElement.Caption + " dimension]";
                    }
                    else if (ualElement is ILevel)
                    {
                        key = @"[" + ualElement.Caption + " level]";
                    }
                    else if (ualElement is Set)
                    {
                        // Set is tested before ISet so that its own Dimensionality is used; both
                        // branches produce the same "[dimensionality].[caption]" form.
                        key = @"[" + ((ualElement as Set).Dimensionality as IMetadataElement).Caption + @"].[" + ualElement.Caption + @"]";
                    }
                    else if (ualElement is ISet)
                    {
                        key = @"[" + ((ualElement as ISet).Dimensionality as IMetadataElement).Caption + @"].[" + ualElement.Caption + @"]";
                    }
                    else if (ualElement is ISlicer)
                    {
                        key = @"[" + ((ualElement as ISlicer).Dimensionality as IMetadataElement).Caption + @"].[" + ualElement.Caption + @"]";
                    }
                    else
                    {
                        // Fallback for other element types: asterisks are appended until the key
                        // is free, for example "[X]" becomes "[X]*" and, if that is taken too,
                        // "[X]**".
                        while (formula.BoundObjects.Contains(key))
                        {
                            key += "*";
                        }
                    }
                }

                //remove old object
                if (formula.BoundObjects.Contains(key))
                {
                    formula.BoundObjects.Remove(key);
                }
                //append new object
                formula.BoundObjects.Add(key, ualElement);
            }
            else
            {
                //remove old object
                if (formula.BoundObjects.Contains(key))
                {
                    formula.BoundObjects.Remove(key);
                }
                //append new object
                formula.BoundObjects.Add(key, ualElement);
            }

            return key;
        }

        #endregion AddGeneralElement(IGeneralElement ge)

        #region AddMetaData

        /// <summary>
        /// Add a list of MetaData to the textbox (to be used as intelliSense)
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string AddMetaData(MetadataCollection list)
        {
            IMetadataElement ge = null;
            char fc = 'p';
            char lc = 'p';
            string key = string.Empty;
            StringBuilder dimensions = new StringBuilder();

            for (int i = 0; i < list.Count; i++)
            {
                // The "as" cast returns null for a non-metadata item, and the Caption access below
                // would then throw.
                ge = list[i] as IMetadataElement;

                if (ge.Caption == "")
                    continue;

                fc = ge.Caption[0];
                lc = ge.Caption[ge.Caption.Length - 1];

                // A caption is taken as is only when it both starts with '[' and ends with ']';
                // otherwise the key is built from the element's ToString() inside brackets, not
                // from its Caption.
                if (fc != '[' || lc != ']')
                {
                    key = "[" + ge + "]";
                }
                else
                {
                    key = ge.Caption;
                }

                if (i == 0 && list.Count > 1)
                {
                    dimensions.Append("{");
                }

                dimensions.Append(key);

                UpdateUALCacheWithNewElement(ge, key);
            }

            if (list.Count > 1)
            {
                dimensions.Append("}");
            }

            return dimensions.ToString();
        }

        /// <summary>
        /// Add a list of MetaData to the textbox (to be used as intelliSense)
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string AddMetaData(MetadataCollection list, CalculationFormula formula)
        {
            IMetadataElement ge = null;
            char fc = 'p';
            char lc = 'p';
            string key = string.Empty;
            StringBuilder dimensions = new StringBuilder();

            for (int i = 0; i < list.Count; i++)
            {
                ge = list[i];

                if (ge.Caption == "")
                    continue;

                fc = ge.Caption[0];
                lc = ge.Caption[ge.Caption.Length - 1];

                if (fc != '[' || lc != ']')
                {
                    key = "[" + ge + "]";
                }
                else
                {
                    key = ge.Caption;
                }

                if (i == 0 && list.Count > 1)
                {
                    dimensions.Append("{");
                }

                if (formula.HasBoundObjects)
                    key = UpdateUALFormulaCacheWithNewElement(formula, ge, key);
                else
                    UpdateUALCacheWithNewElement(ge, key);

                dimensions.Append(key);
            }

            if (list.Count > 1)
            {
                dimensions.Append("}");
            }

            return dimensions.ToString();
        }

        /// <summary>
        /// Only the first character is checked here, and empty captions are not skipped, so an
        /// empty caption throws at Caption[0].
        /// </summary>
        public string AddMetaData(IList<IMetadataElement> list)
        {
            IMetadataElement ge = null;
            char fc = 'p';
            string key = string.Empty;
            StringBuilder dimensions = new StringBuilder();

            for (int i = 0; i < list.Count; i++)
            {
                ge = list[i];

                fc = ge.Caption[0];

                if (fc != '[')
                {
                    key = "[" + ge + "]";
                }
                else
                {
                    key = ge.Caption;
                }

                if (i == 0 && list.Count > 1)
                {
                    dimensions.Append("{");
                }

                dimensions.Append(key);

                UpdateUALCacheWithNewElement(ge, key);
            }

            if (list.Count > 1)
            {
                dimensions.Append("}");
            }

            return dimensions.ToString();
        }

        public string AddMetaData(IList<IMetadataElement> list, CalculationFormula formula)
        {
            IMetadataElement ge = null;
            char fc = 'p';
            string key = string.Empty;
            StringBuilder dimensions = new StringBuilder();

            for (int i = 0; i < list.Count; i++)
            {
                ge = list[i];

                fc = ge.Caption[0];

                if (fc != '[')
                {
                    key = "[" + ge + "]";
                }
                else
                {
                    key = ge.Caption;
                }

                // The key returned from the formula binding is kept, so a renamed key is
                // reflected in the returned list.
                if (formula.HasBoundObjects)
                    key = UpdateUALFormulaCacheWithNewElement(formula, ge, key);
                else
                    UpdateUALCacheWithNewElement(ge, key);

                if (i == 0 && list.Count > 1)
                {
                    dimensions.Append("{");
                }

                dimensions.Append(key);
            }

            if (list.Count > 1)
            {
                dimensions.Append("}");
            }

            return dimensions.ToString();
        }

        #endregion AddMetaData

        #region AddCalcMember(IMember member)

        public void AddCalcMember(CalculatedMember calcMember)
        {
            string tmp = "[" + calcMember.Caption + "]";

            UpdateUALCacheWithNewElement(calcMember, tmp);
        }

        /// <summary>
        /// Returns the key from the formula binding when the formula has bound objects; otherwise
        /// it returns the plain bracketed caption after caching it.
        /// </summary>
        public string AddCalcMember(CalculatedMember calcMember, CalculationFormula formula)
        {
            string tmp = "[" + calcMember.Caption + "]";

            if (formula.HasBoundObjects)
                tmp = UpdateUALFormulaCacheWithNewElement(formula, calcMember, tmp);
            else
                UpdateUALCacheWithNewElement(calcMember, tmp);

            return tmp;
        }

        #endregion AddCalcMember(IMember member)

        #region AddCalcMembers(IMemberCollection calcMembers)

        /// <summary>
        /// Each calculated member's caption is always bracketed, with no empty or existing-bracket
        /// check, before being cached.
        /// </summary>
        public void AddCalcMembers(MemberReadOnlyCollection calcMembers)
        {
            string tmp = string.Empty;

            for (int i = 0; i < calcMembers.Count; i++)
            {
                tmp = "[" + calcMembers[i].Caption + "]";

                UpdateUALCacheWithNewElement(calcMembers[i], tmp);
            }
        }

        /// <summary>
        /// Any key renamed by the formula binding is stored in tmp but not passed back to the
        /// caller.
        /// </summary>
        public void AddCalcMembers(MemberReadOnlyCollection calcMembers, CalculationFormula formula)
        {
            string tmp = string.Empty;

            for (int i = 0; i < calcMembers.Count; i++)
            {
                tmp = "[" + calcMembers[i].Caption + "]";

                if (formula.HasBoundObjects)
                    tmp = UpdateUALFormulaCacheWithNewElement(formula, calcMembers[i], tmp);
                else
                    UpdateUALCacheWithNewElement(calcMembers[i], tmp);
            }
        }

        #endregion AddCalcMembers(IMemberCollection calcMembers)

        /// <summary>
        /// Maps a parser parameter type to its IntelliSense kind; the first matching type test
        /// returns, and any unlisted type, including null (for which every "is" test is false),
        /// yields Generic.
        /// </summary>
        public UALIntelliSenseFunctionTypes ConvertParamTypeToIntelliType(ParTypeBase type)
        {

            UALIntelliSenseFunctionTypes intelliType = UALIntelliSenseFunctionTypes.Generic;

            if (type is SetExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Set;
            }
            else if (type is NumericExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Numeric;
            }
            else if (type is DimensionExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Dimension;
            }
            else if (type is NumberType)
            {
                return UALIntelliSenseFunctionTypes.Number;
            }
            else if (type is LevelExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Level;
            }
            else if (type is MeasuredValueType)
            {
                return UALIntelliSenseFunctionTypes.MeasuredValue;
            }
            else if (type is MemberExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Member;
            }
            else if (type is NonNegativeNumberType)
            {
                return UALIntelliSenseFunctionTypes.PositiveNumber;
            }
            else if (type is StringType)
            {
                return UALIntelliSenseFunctionTypes.Text;
            }
            else if (type is BooleanExpressionType)
            {
                return UALIntelliSenseFunctionTypes.Boolean;
            }

            return intelliType;
        }

        #region Code Compiled By CodeDOM

        #region Component Designer generated code

        #region InitializeComponent()

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion InitializeComponent()

        #endregion Component Designer generated code

        #endregion Code Compiled By CodeDOM

        #region UALTextBox.LockFocus()

        public void LockFocus()
        {
        }

        #endregion UALTextBox.LockFocus()

        #region UALTextBox.UnLockFocus()

        /// <summary>
        /// After this, a WM.KILLFOCUS no longer sends focus back to the editor.
        /// </summary>
        public void UnLockFocus()
        {
            _focusLocked = false;
        }

        #endregion UALTextBox.UnLockFocus()

        #region SetSmartTagHandle()

        //should be called by the smart tag generate function
        internal void SetSmartTagHandle(IntPtr handle)
        {
            // The handle is compared with a root ancestor in WndProc, so it only matches when it
            // is itself a top-level window handle.
            _smartTagHandle = handle;
        }

        #endregion SetSmartTagHandle()

        #region OnHandleCreated(EventArgs e)

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        #endregion OnHandleCreated(EventArgs e)

        #region WndProc()

        /// <summary>
        /// Intercepts three messages: on KILLFOCUS while _focusLocked is set, it keeps focus when
        /// the new window shares this control's root window or is the smart tag; SETFOCUS calls
        /// LockFocus; MOUSEWHEEL may be swallowed. Every other message goes to the base editor.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //the DocumentTextBox will not kill the focus if a smarttag message box is
            //the one receiving the focus

            if (m.Msg == WM.KILLFOCUS)
            {
                if (_focusLocked)
                {
                    //need to allow this to happen so that windows knows that we have a legit context switch
                    //but Only if the context didnt lose focus to a smart tag...
                    IntPtr hwnd = Hwnds.GetAncestor(this.Handle, VWin32.GA_ROOT);

                    // For WM_KILLFOCUS, WParam is the handle of the window that receives focus;
                    // its root ancestor is compared with this control's root ancestor.
                    IntPtr newHwnd = Hwnds.GetAncestor(m.WParam, VWin32.GA_ROOT);

                    if (hwnd == newHwnd || newHwnd == _smartTagHandle)
                    {
                        // Marks the message handled, puts focus back on the editor and returns
                        // before the base WndProc, so the editor never processes the focus loss.
                        m.Result = new IntPtr(1);
                        VWin32.SetFocus(this.Handle);

                        return;
                    }
                }
            }
            else if (m.Msg == WM.SETFOCUS)
            {
                //lock this so that new context cannot be switched
                //eg, via a mose event
                LockFocus();
            }
            else if (m.Msg == WM.MOUSEWHEEL)
            {
                // When ReEvaluateMouseWheel returns false the wheel message is not passed to the
                // base editor.
                if (!Prism.Runtime.Base.Win32.Tools.ReEvaluateMouseWheel(this, ref m))
                    return;
            }

            //have to call this for all other windows messages
            base.WndProc(ref m);
        }

        #endregion WndProc()
    }

    #endregion UALTextBox: ActiproSoftware.SyntaxEditor.SyntaxEditor

    #region CustomSpanIndicator: SpanIndicator

    /// <summary>
    /// Span indicator named "Custom", used by AddMeasureIndicator: it draws a single-line square
    /// border in the given colour over a translucent thistle background, uses dark magenta Arial 10
    /// text, and adds a yellow round glyph.
    /// </summary>
    public class CustomSpanIndicator : SpanIndicator
    {
        /// <summary>
        /// Used only for the border; the back and fore colours are fixed in
        /// ApplyHighlightingStyleColors.
        /// </summary>
        private System.Drawing.Color color;

        #region CustomIndicator()

        /// <summary>
        /// Creates a new <see cref="CustomSpanIndicator"/> instance.
        /// </summary>
        public CustomSpanIndicator()
            : this(Color.Red)
        {
        }

        /// <summary>
        /// Creates a new <see cref="CustomSpanIndicator"/> instance.
        /// </summary>
        /// <param name="color">The color to draw the glyph.</param>
        public CustomSpanIndicator(System.Drawing.Color color)
            : base("Custom")
        {
            this.color = color;
        }

        #endregion CustomIndicator()

        #region ApplyHighlightingStyleAdornments

        /// <summary>
        /// Applies any border and/or glyph adornments.
        /// </summary>
        /// <param name="resolver">A <see cref="HighlightingStyleResolver"/> instance.</param>
        protected override void ApplyHighlightingStyleAdornments(HighlightingStyleResolver resolver)
        {
            resolver.ApplyBorder(color, HighlightingStyleLineStyle.SingleLine, HighlightingStyleBorderCornerStyle.Square);
        }

        #endregion ApplyHighlightingStyleAdornments

        #region ApplyHighlightingStyleColors

        /// <summary>
        /// Applies any highlighting style colors.
        /// </summary>
        /// <param name="resolver">A <see cref="HighlightingStyleResolver"/> instance.</param>
        protected override void ApplyHighlightingStyleColors(HighlightingStyleResolver resolver)
        {
            // Alpha 200 of 255 leaves the thistle background slightly transparent over the text.
            resolver.SetBackColor(System.Drawing.Color.FromArgb(200, System.Drawing.Color.Thistle));
            resolver.SetForeColor(System.Drawing.Color.DarkMagenta);
        }

        #endregion ApplyHighlightingStyleColors

        #region ApplyHighlightingStyleFont

        /// <summary>
        /// Applies any highlighting style font changes.
        /// </summary>
        /// <param name="resolver">A <see cref="HighlightingStyleResolver"/> instance.</param>
        protected override void ApplyHighlightingStyleFont(HighlightingStyleResolver resolver)
        {
            resolver.SetFontFamilyName("Arial");
            resolver.SetFontSize(10f);
        }

        #endregion ApplyHighlightingStyleFont

        #region DrawGlyph()

        /// <summary>
        /// Draws the glyph associated with the indicator.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> instance.</param>
        /// <param name="bounds">The bounds of the glyph to paint.</param>
        public override void DrawGlyph(PaintEventArgs e, Rectangle bounds)
        {
            // The bounds shrink in steps; for example, a 16x16 glyph box becomes a 14x14 circle at
            // offset 1, an 8x8 box at offset 4 for the lower half-arc (0 to 180 degrees sweeps
            // clockwise through the bottom), and a 4x4 box at offset 6 whose top corners get two
            // 1-pixel vertical strokes.
            bounds.Inflate(-1, -1);

            e.Graphics.FillEllipse(System.Drawing.Brushes.Yellow, bounds);
            e.Graphics.DrawEllipse(System.Drawing.Pens.Black, bounds);

            bounds.Inflate(-3, -3);

            e.Graphics.DrawArc(System.Drawing.Pens.Black, bounds, 0, 180);

            bounds.Inflate(-2, -2);

            e.Graphics.DrawLine(System.Drawing.Pens.Black, bounds.Left, bounds.Top, bounds.Left, bounds.Top + 1);
            e.Graphics.DrawLine(System.Drawing.Pens.Black, bounds.Right, bounds.Top, bounds.Right, bounds.Top + 1);
        }

        #endregion DrawGlyph()

        #region HasFontChange

        /// <summary>
        /// Gets a value indicating if the indicator changes the font
        /// so the wavy underline can be positioned correctly.
        /// </summary>
        public override bool HasFontChange
        {
            // Returning true tells the editor that this indicator changes the font, which the
            // Arial 10 setting in ApplyHighlightingStyleFont relies on.
            get
            {
                return true;
            }
        }

        #endregion HasFontChange

        #region HasGlyph

        /// <summary>
        /// Gets a value indicating if the indicator draws a glyph.
        /// </summary>
        public override bool HasGlyph
        {
            get
            {
                return true;
            }
        }

        #endregion HasGlyph
    }

    #endregion CustomSpanIndicator: SpanIndicator
}
