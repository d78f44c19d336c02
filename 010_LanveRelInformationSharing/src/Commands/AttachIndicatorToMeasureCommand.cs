/*
 * Adds a needle-style indicator element to the page that holds the current grid document and gives
 * it its own grid data. ExecutionBody runs an AddElement command on the parent page. It builds a
 * grid data keyed by the new indicator's DID, with a fresh record collection as its adapter. It
 * then runs AttachGridData on the indicator with UI turned off, which attaches that adapter and
 * refreshes the indicator's report. The command does not support undo.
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
    [CommandSettings("AttachIndicatorToMeasure", true, true)]
    public class AttachIndicatorToMeasureCommand : DocCommand
    {
        protected String indicatorKey; 

        #region Constructors

        public AttachIndicatorToMeasureCommand(IContext document)
            : base(document)
        {
            this.SupportUndo = false; 
        }

        public AttachIndicatorToMeasureCommand(IContext document, object[] args) : base(document, args)
        {
            this.SupportUndo = false; 
        }
        #endregion Constructors

        #region Public Properties

        public String IndicatorKey
        {
            get { return indicatorKey; }
        }

        #endregion Public Properties

        #region Command body implementation

        public override void ExecutionBody()
        {
            // Requires the current document to be a grid document whose Parent is a page document,
            // because the next call goes through that page.
            PageDocument pgParentPage =
                (this._document as GridDocument).Parent as PageDocument; 

            AddElementCommand ctxAddNewIndicator =
                pgParentPage.CreateContextCommand("AddElement") as AddElementCommand;
            ctxAddNewIndicator.NewElementType = ElementTypes.Indicator;
            ctxAddNewIndicator.AppearanceType = IndicatorAppearanceType.Needle;
            ctxAddNewIndicator.Execute();

            IWidget newIndicator = ctxAddNewIndicator.NewDocument as IWidget; 
            // The grid data is keyed by the indicator's DID, so it is tied to that widget.
            GridData data = new GridData(newIndicator.DID);
            
            IGridDataAdapter adapter = new GridRecordsCollection(); 
            data.AttachNewAdapter(adapter);

            AttachGridDataCommand ctxAttachGridData = 
                (newIndicator as IndicatorDocument).CreateContextCommand("AttachGridData") 
                as AttachGridDataCommand;

            ctxAttachGridData.SupportUI = false; 
            // Only the adapter is passed on. With no ExistingGridData set, AttachGridData creates
            // its own grid data named from the indicator's DID plus "GridData", so the local data
            // object here only carries the adapter.
            ctxAttachGridData.DataAdapter = data.DataAdapters[0] as IGridDataAdapter; 
            ctxAttachGridData.Execute(); 
        }

        #endregion Command body implementation

        #region Clone Implementation

        public override object Clone()
        {
            AttachIndicatorToMeasureCommand command = new AttachIndicatorToMeasureCommand(this._document);
            return command;
        }

        #endregion Clone Implementation
    }
}
