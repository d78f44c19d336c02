/*
 * Sets which child documents of a target document are in context by passing a list of DIDs to the
 * target's UpdateContext. The ids are set through the setter methods or ExecuteWithIds before
 * execution; the static helpers build the command on a child's parent so that the child becomes
 * the one in context there. Undo support is turned off in both constructors, and the run is
 * wrapped in a command-manager update when none is already running.
 */
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Commands
{
	[CommandSettingsAttribute("SetChildrenInContext", true, false)]
	public class SetChildrenInContextCommand : DocCommand
	{
		public const string Key = "SetChildrenInContext";

		#region constructor
		/// <summary>
		/// The hourglass is shown only when the target is an EnvironmentDocument.
		/// </summary>
		public SetChildrenInContextCommand(IContext document) : base (document)
		{
			_isChangingDocument = false; 
			ShowHourGlass = document is EnvironmentDocument;
			SupportUndo = false;
		}
		public SetChildrenInContextCommand(IContext document, object[] args) : base(document, args)
		{
			_isChangingDocument = false; 
			ShowHourGlass = document is EnvironmentDocument;
			SupportUndo = false;
		}
		#endregion

		#region Properties -> Restricted Context
		private bool restrictedContext = false;
		public bool RestrictedContextRefresh
		{
			get{return this.restrictedContext;}
			set{this.restrictedContext = value;}
		}
		#endregion

		#region Properties -> New Documents Ids
		private string[] documentsIDInContext;
		public string[] DocumentsIDInContext {get{ return documentsIDInContext;}}
		#endregion

		#region Properties -> Old Documents Ids
		private string[] lastDocumentsInContext;
		public string[] LastDocumentsIDInContext {get{ return lastDocumentsInContext;}}
		#endregion

		#region Event Handling
		private bool _beginEndMenuUpdate;
		/// <summary>
		/// Begins a command-manager update only when none is running; the flag makes the finish and
		/// cancel handlers end just that one.
		/// </summary>
		protected override void BeforeExecution(ref bool continueExecution)
		{
			base.BeforeExecution (ref continueExecution);
			if (_env.CommandManager != null && !_env.CommandManager.Updating)
			{
				_env.CommandManager.BeginUpdate();
				_beginEndMenuUpdate = true;
			}
		}
		protected override void OnExecutionCanceled(CommandEventArgs e)
		{
			base.OnExecutionCanceled(e);
			if (_env.CommandManager != null && _beginEndMenuUpdate)
				_env.CommandManager.EndUpdate();
		}
		protected override void ExecutionFinished(CommandEventArgs e)
		{
			base.ExecutionFinished (e);
			if (_env.CommandManager != null && _beginEndMenuUpdate)
				_env.CommandManager.EndUpdate();
		}
		#endregion

		public void ExecuteWithIds(params string[] idsToRemove)
		{
			this.documentsIDInContext = idsToRemove;
			base.Execute ();
		}

		#region Setters
		public void SetDocumentsIDInContext(DocumentsCollection collection)
		{
			// The array matches the collection's length; null entries or empty DIDs leave a null
			// slot at that position.
			documentsIDInContext = new string[collection.Count];
			for (int i=0;i<collection.Count;i++)
			{
				if(collection[i] != null && collection[i].DID.Length>0)
				{
					documentsIDInContext[i] = collection[i].DID;
				}
			}			
		}
		public void SetDocumentIDInContext(IContext document)
		{
			documentsIDInContext = new string[1];
			documentsIDInContext[0] = document.DID;
		}
		public void SetDocumentIDInContext(string DID)
		{
			documentsIDInContext = new string[1];
			documentsIDInContext[0] = DID;
		}
		public void SetDocumentsIDInContext(params string[] values)
		{
			documentsIDInContext = new string[values.Length];
			values.CopyTo(documentsIDInContext,0);
		}

		public void SetLastDocumentsIDInContext(string[] values)
		{
			lastDocumentsInContext = new string[values.Length];
			values.CopyTo(lastDocumentsInContext,0);
		}
		public void SetLastDocumentIDInContext(string DID)
		{
			lastDocumentsInContext = new string[1];
			lastDocumentsInContext[0] = DID;
		}
		#endregion
		
		public override void ExecutionBody()
		{
			// A null list becomes an empty one, so UpdateContext always gets an array.
			if (documentsIDInContext == null)
				documentsIDInContext = new string[0];

			_document.UpdateContext(documentsIDInContext);
		}

		#region Public API
		/// <summary>
		/// Puts the given child in context within its parent.
		/// </summary>
		/// <param name="child"></param>
		public static void Execute(IContext child)
		{
			if (child == null || child.Parent == null)
				return;
			// The command is created on the parent, since context is set among the parent's
			// children.
			SetChildrenInContextCommand cmd = (child.Parent as IContext).CreateContextCommand(Key) as SetChildrenInContextCommand;
			cmd.SetDocumentIDInContext(child);
			cmd.Execute();
		}
		/// <summary>
		/// Puts every document of the parents chain in context, from the top down to the given descendant.
		/// </summary>
		/// <param name="descendant"></param>
		public static void ExecuteHierarchy(IContext descendant)
		{
			// The recursion stops at a root, that is, a document with no parent or one that is its
			// own parent.
			if (descendant == null || descendant.Parent == null || descendant.Parent == descendant)
				return;
			
			// Parents are handled first, so context is set top-down; e.g. for R > A > B, A is put
			// in context within R, then B within A.
			ExecuteHierarchy(descendant.Parent as IContext);
			Execute(descendant);
		}

		public override object Clone()
		{
			// The copy keeps the target document but starts with no ids set.
			return new SetChildrenInContextCommand(_document);
		}
		#endregion
	}
}
