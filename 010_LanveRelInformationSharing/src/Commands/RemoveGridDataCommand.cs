/*
 * Removes one grid data object from the grid document's report. The target comes from
 * Execute(IGridData) or from GridDataToBeRemoved, and ExecutionBody passes it to the report's
 * RemoveGridData. The command does not support undo, and Clone copies the target reference.
 */
#region Using directives

using System.Windows.Forms;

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
    [CommandSettings("RemoveGridData", true, true)]
    public class RemoveGridDataCommand : ManipulateDataCommand
    {
        #region Construction/Destruction
        /// <summary>
        /// Null unless set through the property or Execute. ExecutionBody hands it to the report as
        /// it is.
        /// </summary>
        protected IGridData oGridDataToBeRemoved;

        public RemoveGridDataCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = false;
        }

        public RemoveGridDataCommand(IContext document, object[] args)
            : base(document, args)
        {
            this.SupportUndo = false;
        }

        #endregion

        #region Public Properties

        public IGridData GridDataToBeRemoved
        {
            get { return oGridDataToBeRemoved; }
            set { oGridDataToBeRemoved = value; }
        }
        #endregion Public Properties

        #region Command implementation

        public void Execute(IGridData gridDataToBeRemoved)
        {
            this.oGridDataToBeRemoved = gridDataToBeRemoved; 
            base.Execute(); 
        }

        public override void ExecutionBody()
        {
            // Any exception from the cast or the removal is caught. The only step taken is
            // resetting the mouse cursor to the default, so the caller does not see the failure.
            try
            {
                GridDocument ans = this._document as GridDocument;
                ans.Report.RemoveGridData(oGridDataToBeRemoved);
            }
            catch
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        #endregion Command implementation

        #region Clone Implementation

        public override object Clone()
        {
            RemoveGridDataCommand command = new RemoveGridDataCommand(this._document);
            command.GridDataToBeRemoved = this.oGridDataToBeRemoved;

            return command;
        }

        #endregion Clone Implementation
    } 
}
