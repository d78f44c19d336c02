/*
 * A command that holds a list of document DIDs to update, filled through the setter methods, and
 * runs without undo. Its body only replaces a null list with an empty one, and the base
 * ExecutionFinished is called unchanged.
 */
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Commands
{
	[CommandSettingsAttribute("UpdateDocumentsUI", true, false)]
	public class UpdateDocumentsUICommand : DocCommand
	{
		public const string Key = "UpdateDocumentsUI";

		#region Constructors

		public UpdateDocumentsUICommand(IContext document) : base (document)
		{
			// The hourglass is shown only when the target is an EnvironmentDocument.
			ShowHourGlass = document is EnvironmentDocument;
			SupportUndo = false;
		}
		public UpdateDocumentsUICommand(IContext document, object[] args) : base(document, args)
		{
			ShowHourGlass = document is EnvironmentDocument;
			SupportUndo = false;
		}
		#endregion

		#region Properties
		private string[] documentsIDsToUpdate;
		
		public string[] DocumentsIDsToUpdate {get {return documentsIDsToUpdate;}}
		#endregion


		#region Event Handling
		protected override void ExecutionFinished(CommandEventArgs e)
		{
			base.ExecutionFinished (e);
		}			

		#endregion				

		public void SetDocumentsIDsToUpdate(DocumentsCollection collection)
		{
			// The array matches the collection's length; null entries or empty DIDs leave a null
			// slot at that position.
			documentsIDsToUpdate = new string[collection.Count];
			for (int i=0;i<collection.Count;i++)
			{
				if(collection[i] != null && collection[i].DID.Length>0)
				{
					documentsIDsToUpdate[i] = collection[i].DID;
				}
			}			
		}
		public void SetDocumentIDToUpdate(IContext document)
		{
			documentsIDsToUpdate = new string[1];
			documentsIDsToUpdate[0] = document.DID;
		}
		public void SetDocumentIDToUpdate(string DID)
		{
			documentsIDsToUpdate = new string[1];
			documentsIDsToUpdate[0] = DID;
		}
		public void SetDocumentIDToUpdate(string[] values)
		{
			documentsIDsToUpdate = new string[values.Length];
			values.CopyTo(documentsIDsToUpdate,0);
		}

		public override void ExecutionBody()
		{
			if (documentsIDsToUpdate == null)
				documentsIDsToUpdate = new string[0];
		}

		public override object Clone()
		{
			// The clone keeps the target document but none of the ids.
			return new UpdateDocumentsUICommand(_document);
		}
	}
}
