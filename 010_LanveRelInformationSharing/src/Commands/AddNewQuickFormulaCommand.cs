using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Adds a set of new quick measure formulas to the current document.
	/// </summary>
	[CommandSettings("AddNewQuickFormula", true, true)]
	public class AddNewQuickFormulaCommand : ManipulateDataCommand
	{
		#region Constants
		public const string Key = "AddNewQuickFormula";
		#endregion

		#region Fields
		private IDimension dimension;
		private CalculatedMember[] quickFunctions;
		private IMember[] measures;
		#endregion

		#region Constructors
		public AddNewQuickFormulaCommand(IContext document) : base(document) {
		  CustomExecutionFinished = false;
		  SupportUndo = false;
		  SupportUI = true;
		}
		
		public AddNewQuickFormulaCommand(IContext document, object[] args)
			: base(document, args) {
		  CustomExecutionFinished = false;
		  SupportUndo = false;
		  SupportUI = true;
		}
		#endregion

        #region Execution
        public void Execute(IMember[] measures, CalculatedMember[] quickFunctions)
        {
            this.quickFunctions = quickFunctions;
            // Execute(IMember[], CalculatedMember[]) reads the target dimension from
            // quickFunctions[0], so an empty array throws before anything runs. Each measures[i]
            // is paired with quickFunctions[i], so quickFunctions must be at least as long as
            // measures.
            dimension = quickFunctions[0].ParentDimension;
            this.measures = measures;

            Execute();
        }

        public override void ExecutionBody()
        {
            GridDocument gridDoc = _document as GridDocument;
            Set iSet = gridDoc.Report.FindSetByDimensionality(measures[0].ParentDimension);
            MemberSlicer calcMeasureSlicer = iSet.Slicer.DeepClone(true) as MemberSlicer;
            int[] measureIndices = new int[measures.Length];
            IMember[] formulas = quickFunctions;
            string[] keys = new string[measures.Length];

			WidgetPanel [] sourcePanels = new WidgetPanel[gridDoc.Panels.Length];
			sourcePanels = gridDoc.Panels;
			
			// Store the original Panels for Undo
			originalPanels = new WidgetPanel[sourcePanels.Length];
			sourcePanels.CopyTo(originalPanels,0);
		  
            //the formulas that are to be added to the document
            for (int i = 0; i < measures.Length; i++)
            {
                // Keys are collected in the same order as measures, so keys[i] and
                // measureIndices[i] both describe the pair (measures[i], formulas[i]).
                keys[i] = (System.String)formulas[i].Key;

                if (calcMeasureSlicer.Parameters[0].Value.AsReadOnlyDictionary.Contains(measures[i]))
                {
                    measureIndices[i] = calcMeasureSlicer.Parameters[0].Value.AsReadOnlyDictionary.IndexOf(measures[i].Key.ToString());
                }
                else
                {
                    measureIndices[i] = calcMeasureSlicer.Parameters[0].Value.AsReadOnlyDictionary.IndexOf(measures[i].Key.ToString());
                }
            }

            // The slicer count is taken before any insert and grows with each insert. An index
            // equal to this count is treated as "past the end" and appended rather than inserted.
            int slicerLength = calcMeasureSlicer.Parameters[0].Value.AsReadOnlyDictionary.Count;
            
            // After each insert, the still-pending indices that lie beyond it are moved up by one
            // so they keep pointing at the same measures.
            for (int i = measureIndices.Length - 1; i >= 0; i--)
            {   //if there's already a formula with the ID, then append a GUID
                //to the end of its name to disambiguate the two
                if (calcMeasureSlicer.Parameters[0].Value.ContainsUniqueId(
                    formulas[i].UniqueID))
                {
                    ((CalculatedMember)formulas[i]).UniqueName = 
                        formulas[i].UniqueID + System.Guid.NewGuid().ToString();
                }
                
                // A formula is placed directly after its measure. With count 5 and a measure at
                // index 2, it goes in at position 3; with index 5, it is appended.
                if (measureIndices[i] == slicerLength)
                {
                    calcMeasureSlicer.Parameters[0].Value.Append(new IAssignable[] { 
                        formulas[i] } );
                }
                else
                {          
                    calcMeasureSlicer.Parameters[0].Value.Insert(
                        measureIndices[i] + 1,
                        new IAssignable[] { formulas[i] });
                    slicerLength++;
                    for (int j = 0; j < i; j++)
                    {
                        if (measureIndices[j] > measureIndices[i])
                        {
                            measureIndices[j]++;
                        }
                    }
                }
            }
          
          // The edited clone becomes a new Set that replaces the original, so the report's set is
          // swapped out rather than changed in place.
          Set newSet = new Set(calcMeasureSlicer);

          ReplaceAndBatchUpdate(iSet, newSet);
        }

        #endregion

        #region Accessors

        public IDimension Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }

        public IMember[] Measures
        {
            get { return measures; }
            set { measures = value; }
        }

        public CalculatedMember[] QuickFunctions
        {
            get { return quickFunctions; }
            set { quickFunctions = value; }
        }

        #endregion

        /// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			// The clone carries only the document. Measures, quick functions and dimension must be
			// set again before it is executed.
			return new AddNewQuickFormulaCommand(this._document);
		}
	}
}
