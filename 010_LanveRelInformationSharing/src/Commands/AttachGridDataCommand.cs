/*
 * Attaches a data adapter to a grid data object and makes sure the grid document's report holds
 * that grid data and refreshes it. A caller sets DataAdapter, and may set ExistingGridData or pass
 * it to Execute(IGridData). ExecutionBody then does four things in order. It creates a grid data
 * named from the document's DID plus "GridData" when none was given. It attaches the adapter,
 * registers the grid data with the report only when it is not yet attached, and refreshes just
 * that grid data. The command does not support undo.
 */
#region Using directives

using System;

using LanveRel.IntelliAppServices;
using LanveRel.GridServices; 
using LanveRel.InformationSharing.Documents;
using LanveRel.RepositoryServices;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using LanveRel.InformationSourceManager;
using Prism.Runtime.AES; 
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.Common.Collections;
#endregion

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("AttachGridData", true, true)]
    public class AttachGridDataCommand : DocCommand
    {
        /// <summary>
        /// Grid data that receives the adapter. ExecutionBody fills it in when it is left null, so
        /// after a run it holds the grid data actually used.
        /// </summary>
        protected IGridData existingGridData;
        protected IGridDataAdapter newDataAdapter; 

        #region Constructors
        public AttachGridDataCommand(IContext document) : base(document)
        {
            this.SupportUndo = false; 
            this._isChangingDocument = false; //do not skip refreshing
        }

        public AttachGridDataCommand(IContext document, object[] args) : base(document, args)
        {
            this.SupportUndo = false;
            this._isChangingDocument = false; //do not skip refreshing
        }

        #endregion Constructors

        #region Properties

        public IGridData ExistingGridData
        {
            get { return existingGridData; }
            set { existingGridData = value; }
        }

        public IGridDataAdapter DataAdapter
        {
            get { return newDataAdapter; }
            set { newDataAdapter = value; }
        }
        #endregion Properties

        #region Command execution control
        /// <summary>
        /// Stores the grid data and then runs the base execution, which ends in ExecutionBody.
        /// Passing null makes ExecutionBody create a new grid data.
        /// </summary>
        public void Execute(IGridData gridData)
        {
            this.existingGridData = gridData;
            base.Execute(); 
        }
        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;
            if (existingGridData == null)
            {
                existingGridData = new GridData(this.Document.DID + "GridData"); 
            }

            existingGridData.AttachNewAdapter(newDataAdapter);

            // The Contains check keeps the same grid data from being attached to the report twice
            // when the command runs again for it.
            if (!(this._document as GridDocument).Report.AttachedDataGrids.Contains(existingGridData))
            {
                (this._document as GridDocument).Report.AttachGridData(existingGridData);
            }

            (this._document as GridDocument).Report.RefreshAttachedGridDataOnly(existingGridData.Key);
        }

        #endregion Command execution control

        #region Icloneable Members

        /// <summary>
        /// The copy shares the same grid data reference.
        /// </summary>
        public override object Clone()
        {
            AttachGridDataCommand command = new AttachGridDataCommand(this._document);
            command.ExistingGridData = this.ExistingGridData;
            return command;
        }

        #endregion
    }
}
