/*
 * Copy data for question pages. Besides the base element list, it records for each copied slicer
 * document which slicer documents feed its input parameter. The map is keyed by the copied
 * document's DID, and each entry maps an input document's DID to the input slicer's unique id.
 * QuestionDocument.AppendPageCopyData reads this map as OriginInputs to reconnect the pasted
 * slicers.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager;

using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.Base.Exceptions;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Serialization.CopyData
{
    public class QuestionCopyData : PageCopyData
    {
        #region Private
        private string _originDSDID;
        /// <summary>
        /// One entry for each copied slicer that has an assigned input parameter value.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> hostedInputs;
        #endregion
        
        #region Public
        public QuestionCopyData(PrismEnvironment e, string originDocDID, string originDSDID) : base(e, originDocDID)
        {            
            _originDSDID = originDSDID;
            hostedInputs = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// An input is recorded only if it is a slicer whose document is registered in the RDT;
        /// other inputs are skipped. Adding the same element twice makes Dictionary.Add throw,
        /// because its DID key already exists.
        /// </summary>
        public override void AddElement(ElementDocument elem)
        {
            if (elem is SlicerDocument)
            {
                SlicerDocument origSlicerDoc = (elem as SlicerDocument);
                ISlicer origSlicer = origSlicerDoc.Slicer;
                if (origSlicer.InputParameter != null && origSlicer.InputParameter.Value != null)
                {
                    Dictionary<string, string> inputs = new Dictionary<string, string>();
                    for (int i = 0; i < origSlicer.InputParameter.Value.Count; i++)
                    {
                        IAssignable inputParam = origSlicer.InputParameter.Value[i];
                        if ((inputParam as ISlicer) != null)
                        {
                            SlicerDocument _pdoc = origSlicerDoc.Document.Documents.RDT.GetDocument((inputParam as ISlicer).UniqueID) as SlicerDocument;
                            if (_pdoc != null)
                            {
                                string guid = _pdoc.DID;
                                inputs.Add(guid, inputParam.UniqueID );
                            }
                        }
                    }
                    // Added even when empty. AppendPageCopyData then finds no inputs and queues no
                    // edges for this slicer.
                    hostedInputs.Add(elem.DID, inputs);
                }             
            }
            base.AddElement(elem);
        }
        #endregion

        #region Internal
        /// <summary>
        /// Unlike OriginInputs, this can be replaced after construction.
        /// </summary>
        internal string DatasourceDid
        {
            get { return _originDSDID; }
            set { _originDSDID = value; }
        }        
        #endregion

        public Dictionary<string, Dictionary<string, string>> OriginInputs
        {
            get { return hostedInputs; }
        }
    }
}
