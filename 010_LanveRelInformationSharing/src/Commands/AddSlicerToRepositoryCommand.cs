/*
 * Publishes a slicer document's slicer to the repository as a set and refreshes the metadata cache
 * entry for it. ExecutionBody wraps the slicer in a Set owned by the slicer's parent document. It
 * then reruns this same command for each owner slicer that is already in the repository, replaces
 * the cached set and jumps the data view to it. The _beginUpdate flag ties the nested runs
 * together: only the outermost command brackets the work in DataView.BeginUpdate and EndUpdate and
 * sends the jump message.
 */
using System;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Serialization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Cache;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(AddSlicerToRepositoryCommand.Key, true, false)]
    public class AddSlicerToRepositoryCommand : DocCommand
    {
        public const string Key = "SlicerDocument_AddSlicerToRepository";
        private Set _set;
        /// <summary>
        /// Nested commands have this cleared, so the view update bracket and the jump happen once,
        /// from the outermost command.
        /// </summary>
        private bool _beginUpdate = true;

        public AddSlicerToRepositoryCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // The command is created disabled, does not mark the document as changed, shows a wait
            // cursor and has no undo support.
            Enabled = false;
            this._isChangingDocument = false;
            this.ShowHourGlass = true;
            this.SupportUI = true;
            this.SupportUndo = false;
            this.CustomExecutionFinished = false;
        }
        public override void ExecutionBody()
        {           
            SlicerDocument doc = Document as SlicerDocument;

            _set = new Set(doc.Slicer, doc.DID, doc.Title, null);
            _set.Owner = doc.Parent.DID;
            RepositoryDocument repository = RepositoryDocument.GetInstance();
            #region //add all possible parents to the repository

            if (_beginUpdate)
            {
                Messenger.Instance.ExecuteMessage("DataView.BeginUpdate", this._env);
            }

            for (int i = 0; i < doc.Slicer.OwnerParameters.Count; i++)
            {
                IParameterized owner = doc.Slicer.OwnerParameters[i].Owner;
                if (owner is ISlicer)
                {
                    SlicerDocument ownerDoc = (Document as SlicerDocument).ParentQuestion.GetSlicer((owner as ISlicer).UniqueID);
                    // Only owner slicers whose document is found in the parent question and whose
                    // DID is already in the repository are rerun. Each rerun walks its own owners
                    // first, so for a chain where A is owned by B and B by C, the cache is written
                    // for C, then B, then A.
                    if (ownerDoc != null && repository.Contains(ownerDoc.DID))
                    {
                        AddSlicerToRepositoryCommand command = ownerDoc.CreateContextCommand(Key) as AddSlicerToRepositoryCommand;
                        // The flag must be cleared before Execute so that the nested run skips
                        // BeginUpdate, EndUpdate and the jump.
                        command._beginUpdate = false;
                        command.Execute();
                    }
                }
            }

            #endregion

            // Any cached set with this dimensionality and caption is first removed for the data
            // source, then the new set is written under the same dimensionality.
            MetadataCache.Instance.RemoveSet(doc.DataSourceDID, _set.Dimensionality.UniqueName, _set.Caption);
            MetadataCache.Instance.UpdateObject(_set, _set.Dimensionality.UniqueName, doc.DataSourceDID, false);


            if (_beginUpdate)
            {
                Messenger.Instance.ExecuteMessage("DataView.EndUpdate");
                MessageParameters parms = Messenger.Instance.GetMessageParameters("DataView.JumpTo");
                parms.SetValue("tag", _set);
                parms.SetValue("env", _env);
                Messenger.Instance.ExecuteMessage(parms, _env);
            }
        }
        /// <summary>
        /// A new instance starts with _beginUpdate true, so a cloned command behaves as an
        /// outermost run.
        /// </summary>
        public override object Clone()
        {
            return new AddSlicerToRepositoryCommand(_document);
        }

    }
}
