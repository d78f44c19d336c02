/*
 * Writes one new value into a parameter of a criteria document's operator, and picks which
 * parameter by the kind of criteria that operator is. A caller can call SetValue and then the base
 * Execute, or call Execute with the index, value and operator ID, which does both steps.
 * ExecutionBody reads those stored fields, keeps the value it is about to replace in oPrevVal, and
 * assigns the new one. Undo and Redo run a fresh clone with the saved previous or new value, so
 * they depend on ExecutionBody having run first.
 */
using System;
using RenneTia.Shared.Entities.Search;
using Prism.Runtime.Base;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command used to set a single criteria document parameters
    /// </summary>
    [CommandSettings("SetCriteriaParameter", true, true)]
    public class SetCriteriaParameterCommand : DocCommand
    {
        #region Instance Variables

        /// <summary>
        /// Holds the value the target parameter had just before ExecutionBody replaced it; it stays
        /// null until a matching criteria branch runs.
        /// </summary>
        private IAssignable oPrevVal;
        private IAssignable oNewVal;
        private string oOperatorID;
        /// <summary>
        /// Only the measure-criteria branch reads this index; the other branches use fixed
        /// positions or a named parameter.
        /// </summary>
        private int oParamIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context document</param>
        public SetCriteriaParameterCommand(IContext document) : base(document) 
        { 
            SupportUndo = false; 
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        /// <param name="args">Arguments</param>
        public SetCriteriaParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Sets the new value ot be set to the criteria document
        /// </summary>
        /// <param name="index">Parameter index</param>
        /// <param name="val">New Value</param>
        /// <param name="opID">Operator identifier</param>
        public void SetValue( int index, IAssignable val, string opID )
        {
            oOperatorID = opID;
            oNewVal = val;
            oParamIndex = index;
        }

        /// <summary>
        /// Executed the command
        /// </summary>
        /// <param name="index">Parameter index</param>
        /// <param name="val">New creiteria value</param>
        /// <param name="opID">Operator identifier</param>
        public void Execute(int index, IAssignable val, string opID )
        {
            SetValue(index, val, opID);
            Execute();
        }

        /// <summary>
        /// Command execution body
        /// </summary>
        public override void ExecutionBody()
        {
            // The context is expected to be a CriteriaDocument; with any other type oDoc is null.
            CriteriaDocument oDoc = _document as CriteriaDocument;

            // The branches are tried in order and the first match wins. When none matches, nothing
            // is assigned and oPrevVal keeps its earlier value.
            if (FilterTools.IsMeasureCriteria(oDoc.Operator))
            {
                // The old value is read before Assign so that Undo can put it back. For a measure
                // criteria the caller's index picks the parameter: index 1 replaces the second
                // parameter.
                oPrevVal = oDoc.Operator.Parameters[oParamIndex].Value.AsIAssignable;
                oDoc.Operator.Parameters[oParamIndex].Assign(oNewVal);
            }
            else if (FilterTools.IsLabelCriteria(oDoc.Operator))
            {
                // In a label criteria the first parameter holds a nested parameterized expression,
                // and the new value goes into its parameter named String Expression.
                IParameterized oParams = oDoc.Operator.Parameters[0].Value.AsIAssignable as IParameterized;
                oPrevVal = oParams.Parameters["String Expression"].Value.AsIAssignable;
                oParams.Parameters["String Expression"].Assign( oNewVal );
            }
            else if (FilterTools.IsValueCriteria(oDoc.Operator))
            {
                // A value criteria always takes the new value in its second parameter, whatever
                // index was given.
                oPrevVal = oDoc.Operator.Parameters[1].Value.AsIAssignable;
                oDoc.Operator.Parameters[1].Assign(oNewVal);
            }
            else if (FilterTools.IsAttributeCriteria(oDoc.Operator))
            {
                // In an attribute criteria the first parameter holds a HasValueFunction, and the
                // new value replaces that function's own first parameter.
                HasValueFunction oFunc = oDoc.Operator.Parameters[0].Value.AsIAssignable as HasValueFunction;
                oPrevVal = oFunc.Parameters[0].Value.AsIAssignable;
                oFunc.Parameters[0].Assign(oNewVal);
            }
        }

        /// <summary>
        /// Undo for this command
        /// </summary>
        public override void Undo()
        {

            try
            {
                // Clone copies only the document, so the saved index, previous value and operator
                // ID are passed in explicitly. SupportUndo is turned off on the copy before it
                // runs, and any exception thrown while reverting is caught and dropped.
                SetCriteriaParameterCommand oCmd = this.Clone() as SetCriteriaParameterCommand;
                oCmd.SupportUndo = false;
                oCmd.Execute(oParamIndex, oPrevVal, oOperatorID);
            }
            catch (System.Exception)
            {
                
            }         
        }

        /// <summary>
        /// Redo for this command
        /// </summary>
        public override void Redo()
        {

            try
            {
                // Works the same way as Undo but reapplies the saved new value.
                SetCriteriaParameterCommand oCmd = this.Clone() as SetCriteriaParameterCommand;
                oCmd.SupportUndo = false;
                oCmd.Execute(oParamIndex, oNewVal, oOperatorID);
                
            }
            catch (System.Exception)
            {
                
            }           
        }


        //properties   
        public IAssignable NewValue
        {
            get { return oNewVal; }
        }

        public IAssignable PreviousValue
        {
            get { return oPrevVal; }
        }

        public int ParameterIndex
        {
            get { return oParamIndex; }
        }
      
        public string OperatorID
        {
            get { return oOperatorID; }
        }      
        //end Properties

        //methods
        public override object Clone()
        {
            // The copy gets only the context document; its value, index and operator ID must be
            // set through SetValue or Execute.
            return new SetCriteriaParameterCommand(_document);
        }
        //end methods

        #endregion
    }
}
