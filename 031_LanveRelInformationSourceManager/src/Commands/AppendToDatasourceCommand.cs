/*
 * Appends rows from a caller-supplied database and table schema to the document's data source,
 * reusing the synchronization cycle of SyncDatasourceCommand. The Execute overloads store an
 * optional description, record the Append option with an empty slicer scope, and then run the base
 * command. ExecutionBody makes sure a connection exists and runs the shared retry loop. On
 * success, Sync_End marks the data source for saving and makes its synchronization dimensions
 * visible before the base ending saves it.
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
	public class AppendToDatasourceCommand : SyncDatasourceCommand
	{
		public const string Key = "DSD.Append";
		public AppendToDatasourceCommand(ApplicationDocument document)
			: base(document)
		{		
		}

		public void Execute(IDatabase database, ITableSchema tableSchema, string description)
		{
			SyncDescription = description;
			// The description is stored first so GenerateSyncInfo picks it up when the sync runs.
			Execute(database, tableSchema);
		}

		public void Execute(IDatabase database, ITableSchema tableSchema)
		{
			// Stored before base.Execute because BeforeExecution checks _database. With a non-null
			// database it skips the connection, schedule and already-synchronized checks.
			Sync_SetCustomData(database, tableSchema, SynchronizationOption.Append, new SlicerCollection(0));
			base.Execute();
		}

		public override void Execute()
		{
			// Passes a null database and schema, so BeforeExecution applies its normal checks and
			// the append may be skipped when a sync is not due.
			Execute(null, null);
		}

		protected override string DefaultStatusPrefixText
		{
			get
			{
				return "Appending data to " + Document.Title;
			}
		}

		/// <summary>
		/// Unlike the base ExecutionBody, this one does not reload the option and scope from
		/// SynchronizationInfo, so the Append values set in Execute survive.
		/// </summary>
		public override void ExecutionBody()
		{
			Sync_Init();
			Sync_MakeSureConnectionEstablished();
			Sync_Body();
		}

		protected override void Sync_End(bool successfullyEnded)
		{
			if (successfullyEnded)
			{
				// Set before base.Sync_End, which saves the data source only when this flag is
				// true.
				this._saveIsm = true;
				// task 16763
				DataSourceDocument.SetSynchronizationDimsVisibility(this.Document.DataSource, true);
			}
			base.Sync_End(successfullyEnded);
		}

		public override object Clone()
		{
			// The clone starts without the description, database or schema of this instance.
			return new AppendToDatasourceCommand(this.Document);
		}
	}
}
