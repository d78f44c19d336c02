/*
 * Deletes the update history of the document's data source for the rows selected by a slicer
 * collection, run as a SyncDatasourceCommand. Execute stores the slicers and forces the sync
 * before running the base command. ExecutionBody then ensures a connection and hands the slicers
 * to DeleteUpdateHistory instead of running the synchronize loop. On success, the base ending
 * saves the data source.
 */
using LanveRel.Visualization.Canvas.Hints;
using LanveRel.RepositoryServices;
using LanveRel.Repository.Interfaces;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.InformationSourceManager.Controls;
using System.Windows.Forms;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.Visualization;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Commands
{
	[CommandSettings(Key)]
	public class DeleteFromDatasourceCommand : SyncDatasourceCommand
	{
		public const string Key = "DSD.DeleteRows";
		SlicerCollection _slicers;

		public DeleteFromDatasourceCommand(ApplicationDocument document)
			: base(document)
		{		
		}

		public void Execute(SlicerCollection slicers)
		{
			PrismNullArgumentException.VerifyNotNull(slicers, "slicers");

			_slicers = slicers;
			// ForceSync makes BeforeExecution accept the command without requiring a connection, a
			// due schedule or an unsynchronized source.
			ForceSync = true;
			base.Execute();
		}

		public void Execute(ISlicer slicer)
		{
			PrismNullArgumentException.VerifyNotNull(slicer, "slicer");
			// A single slicer is wrapped in a one-item collection so both overloads share one
			// path.
			var sc = new SlicerCollection(1);
			sc.Add(slicer);
			Execute(sc);
		}

		protected override string DefaultStatusPrefixText
		{
			get
			{
				return "Deleting rows from " + Document.Title;
			}
		}

		public override void ExecutionBody()
		{
			Sync_Init();
			Sync_MakeSureConnectionEstablished();
			// Sync_Body is not called here, so nothing retries after a failure, and _saveIsm is
			// only set by Sync_End below.
			Document.DataSource.DeleteUpdateHistory(this._slicers);
		}

		protected override void Sync_End(bool successfullyEnded)
		{
			if (successfullyEnded)
			{
				this._saveIsm = true;
			}
			base.Sync_End(successfullyEnded);
		}

		public override object Clone()
		{
			// The clone carries no slicers, so it must be run through one of the Execute
			// overloads.
			return new DeleteFromDatasourceCommand(this.Document);
		}
	}
}
