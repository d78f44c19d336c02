/*
 * Replaces the operator of a criteria document with a new one and carries the old operator's
 * parameter values over to it. It then puts the new operator into the old one's slot inside the
 * parent group's AND operator. Execute(op) stores the new operator through SetValue and runs the
 * base Execute, which reaches ExecutionBody, and that body records the replaced operator in
 * oPrevOp. Undo and Redo run a fresh clone with oPrevOp or oNewOp, so the swap repeats in the
 * other direction, including the value carry-over and the position in the group.
 */
using System;
using RenneTia.Shared.Entities.Search;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command used to update criteria document parameters
    /// </summary>
    [CommandSettings("UpdateCriteria", true, true)]
    public class UpdateCriteriaCommand : DocCommand
    {
        #region Instance Variables

        /// <summary>
        /// Holds the operator the document had when ExecutionBody last ran, which is also the one
        /// located in the parent group.
        /// </summary>
        private OperatorBase oPrevOp;
        private OperatorBase oNewOp;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context document</param>
        public UpdateCriteriaCommand(IContext document):base(document)
        { 
            SupportUndo = false; 
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">Context Document</param>
        /// <param name="args">Arguments</param>
        public UpdateCriteriaCommand(IContext document, object[] args)
            : base(document, args)
        { 
            SupportUndo = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Fires before executing the command
        /// </summary>
        /// <param name="cancel">Cancel execution flag</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
        }

        /// <summary>
        /// Sets a new criteria to the selected criteria
        /// </summary>
        /// <param name="op">New operator</param>
        public void SetValue(OperatorBase op)
        {
            oNewOp = op;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="op">Operator</param>
        public void Execute( OperatorBase op )
        {
            SetValue(op);
            Execute();
        }

        /// <summary>
        /// Executes the command body
        /// </summary>
        public override void ExecutionBody()
        {
            // The context must be a CriteriaDocument whose Parent is a CriteriaGroupDocument;
            // neither cast is checked.
            CriteriaDocument oDoc = _document as CriteriaDocument;
            // This is captured before UpdateOperator so it can supply values to copy, locate the
            // slot in the parent and serve Undo.
            oPrevOp = oDoc.Operator;
 
            // For a measure criteria the first two parameters are copied only where the old
            // operator had them assigned, so the new operator keeps its own values wherever the
            // old ones were unset.
            if (FilterTools.IsMeasureCriteria(oPrevOp))
            {
                if (oPrevOp.Parameters[0].IsAssigned)
                    oNewOp.Parameters[0].Assign(oPrevOp.Parameters[0].Value.AsIAssignable);
                if (oPrevOp.Parameters[1].IsAssigned)
                    oNewOp.Parameters[1].Assign(oPrevOp.Parameters[1].Value.AsIAssignable);
            }
            else if (FilterTools.IsLabelCriteria(oPrevOp) && oNewOp.Parameters[0].Value.AsIAssignable is IParameterized)
            {
                // This branch runs only when the new operator's first parameter is also a
                // parameterized expression. The Dimension Expression and String Expression
                // parameters are then copied one by one, each only if it was assigned in the old
                // expression.
                IParameterized oPrevParams = oPrevOp.Parameters[0].Value.AsIAssignable as IParameterized;
                IParameterized oParams = oNewOp.Parameters[0].Value.AsIAssignable as IParameterized;

                if (oPrevParams.Parameters["Dimension Expression"].IsAssigned)
                    oParams.Parameters["Dimension Expression"].Assign(oPrevParams.Parameters["Dimension Expression"].Value.AsIAssignable);
                if (oPrevParams.Parameters["String Expression"].IsAssigned)
                    oParams.Parameters["String Expression"].Assign(oPrevParams.Parameters["String Expression"].Value.AsIAssignable);
            }
            else if (FilterTools.IsValueCriteria(oDoc.Operator))
            {
                // A value criteria copies both parameters without checking IsAssigned.
                // oDoc.Operator is still the old operator here because UpdateOperator has not run
                // yet, and any other kind of criteria carries no values over.
                oNewOp.Parameters[0].Assign(oPrevOp.Parameters[0].Value.AsIAssignable);
                oNewOp.Parameters[1].Assign(oPrevOp.Parameters[1].Value.AsIAssignable);
            }
       
            // The document is switched first, and the parent group's list is patched after it.
            oDoc.UpdateOperator( oNewOp );
            CriteriaGroupDocument oParent = oDoc.Parent as CriteriaGroupDocument;
            // The old operator's slot is found by its UniqueID and reused. For example, with the
            // group list [a, b, c, d] and the old operator at index 2, RemoveAt gives [a, b, d]
            // and Insert gives [a, b, new, d], so the order of the other criteria is kept.
            int nOpIndex = oParent.IndexOf( oPrevOp.UniqueID );
            oParent.AndOperator.Parameters[0].Value.RemoveAt( nOpIndex );
            oParent.AndOperator.Parameters[0].Value.Insert( nOpIndex, oNewOp );
        }

        /// <summary>
        /// Undo for this command
        /// </summary>
        public override void Undo()
        {
            try
            {
                // The clone starts with no stored operators. Running it with oPrevOp swaps the old
                // operator back in, copies the current values onto it and restores its slot.
                // SupportUndo is off on the copy, and any exception is caught and dropped.
                UpdateCriteriaCommand oCmd = this.Clone() as UpdateCriteriaCommand;
                oCmd.SupportUndo = false;
                oCmd.Execute( oPrevOp );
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
                // Reapplies oNewOp through a fresh clone in the same way.
                UpdateCriteriaCommand oCmd = this.Clone() as UpdateCriteriaCommand;
                oCmd.SupportUndo = false;
                oCmd.Execute(oNewOp);
            }
            catch (System.Exception)
            {
                
            }          
        }

        //properties      
        public OperatorBase NewOperator
        {
            get { return oNewOp; }
        }
        public OperatorBase PreviousOperator
        {
            get { return oPrevOp; }
        }      
        //end Properties

        //methods
        public override object Clone()
        {
            // The copy carries only the context document; its operators are filled in by Execute.
            return new UpdateCriteriaCommand(_document);
        }
        //end methods

        #endregion
    }
}
