/*
 * Saves a question document to the repository as a query. BeforeExecution searches the metadata
 * cache, among objects of the question's type for its data source, for another object whose
 * caption equals the question title but whose key differs. If one exists, the user is asked to
 * confirm, and the old file is either removed or the run is cancelled. ExecutionBody then
 * refreshes the cached sets built from the question's slicer children and writes the question. It
 * sends DataView messages around the work and afterwards.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("SaveQuestionToRepository", true, false)]
	public class SaveQuestionToRepositoryCommand : DocCommand
	{
		public const string Key = "SaveQuestionToRepository";

		private int _elementsLeft;

		public SaveQuestionToRepositoryCommand(IContext document)
			: base(document)
		{
			this._isChangingDocument = false;
			this.SupportUndo = false;
			this.ShowHourGlass = true;
			this.SupportUI = true;

		}
		public SaveQuestionToRepositoryCommand(IContext document, object[] args)
			: base(document, args)
		{
			this._isChangingDocument = false;
			this.SupportUndo = false;
			this.ShowHourGlass = true;
			this.SupportUI = true;
		}
		protected override void BeforeExecution(ref bool cancel)
		{
			base.BeforeExecution(ref cancel);
			Core.InformationSharing.Documents.QuestionDocument doc = _document as Core.InformationSharing.Documents.QuestionDocument;
			Core.InformationSourceManager.Cache.MetadataCache cache = Core.InformationSourceManager.Cache.MetadataCache.Instance;
			Core.InformationSourceManager.Cache.CachedObjects objects = cache.GetWrappedObjectsByDatasource(doc.GetType().ToString(), doc.DataSourceDID);
			LanveRel.Repository.Interfaces.IFile frep = null;
			// Stops at the first match. The nested ifs require both a caption equal to the title
			// and a key different from the question's DID.
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].Caption.Equals(doc.Title))
				if (!objects[i].Key.Equals(doc.DID))
				{
					frep = objects[i].File;
					break;
				}
			}
			if( frep != null)
			{
				if (Core.RepositoryServices.RepositoryUI.ConfirmReplace(ApplicationInstance.Instance.ActiveEnvironment, doc.Title))
				{
					Core.RepositoryServices.RepositoryDocument.GetInstance().RemoveWithoutPrompt(frep);
				}
				else
				{
					// Declining sets cancel, and the existing file stays in place.
					cancel = true;
				}
			}
		}

		public override void ExecutionBody()
		{
			Core.RepositoryServices.RepositoryDocument repDoc = Core.RepositoryServices.RepositoryDocument.GetInstance();
			Core.InformationSharing.Documents.QuestionDocument doc = _document as Core.InformationSharing.Documents.QuestionDocument;
			string setType = typeof(Libraries.QuestionComposition.Data.Sets.Set).ToString();
			Core.InformationSourceManager.Cache.MetadataCache cache = Core.InformationSourceManager.Cache.MetadataCache.Instance;

			// The data view is held in an update from BeginUpdate here to EndUpdate after the
			// repository write.
			Messenger.Instance.ExecuteMessage("DataView.BeginUpdate", _env);
			List<Libraries.QuestionComposition.Data.Sets.Set> sets = new List<Libraries.QuestionComposition.Data.Sets.Set>();
			// Only children that already exist in the repository as Set objects are collected.
			// Each becomes a new Set built from the child's slicer, keyed by the child's DID and
			// owned by the question's DID.
			for (int ix1 = 0; ix1 < _document.Children.Count; ix1++)
			{
				LanveRel.Repository.Interfaces.IFile file = repDoc.GetObject(doc.Children[ix1].DID);
				if (file != null)
				{
					if (RepositoryServices.RepositoryDocument.GetObjectType(file).Equals(setType))
					{
						Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = (doc.Children[ix1] as Core.InformationSharing.Documents.Slicers.SlicerDocument).Slicer;
						Libraries.QuestionComposition.Data.Sets.Set setToSave = new Libraries.QuestionComposition.Data.Sets.Set(slicer, doc.Children[ix1].DID, slicer.Caption, slicer.Description);
						setToSave.Owner = doc.DID;
						sets.Add(setToSave);
					}
				}
			}
			// Each set is updated in the cache under its dimensionality's unique name and data
			// source tag, before the question itself is written.
			for (int ix1 = 0; ix1 < sets.Count; ix1++)
			{
				cache.UpdateObject(sets[ix1], sets[ix1].Dimensionality.UniqueName, sets[ix1].Dimensionality.ParentDataSource.Tag, false);
			}
			RepositoryServices.RepositoryDocument.GetInstance().WriteToRepository(RepositoryServices.RepositoryTypes.Query, null, doc as Core.InformationSharing.Documents.QuestionDocument);
			Messenger.Instance.ExecuteMessage("DataView.EndUpdate");
			// After the write, the data view is told to jump to this question in the current
			// environment.
			MessageParameters msgparams = Messenger.Instance.GetMessageParameters("DataView.JumpTo");
			msgparams.SetValue("tag", this.Document);
			msgparams.SetValue("env", this._env);
			Messenger.Instance.ExecuteMessage(msgparams, this._env);
		}



		public override object Clone()
		{
			return new SaveQuestionToRepositoryCommand(this._document);
		}

	}
}
