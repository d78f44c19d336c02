/*
 * Removes edge documents from a question document and takes away the parameter links that
 * AddEdgeCommand sets up. Execute and SilentExecute turn the edges into their EIDs for the base
 * RemoveDocumentsCommand. ExecutionBody saves each edge's EdgeData before the base removes the
 * documents, then uses the saved end points to undo each link. The saved data stays readable
 * through RemovedEdgeData, and "AddEdge" is named as the paired add command.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.Visualization.Canvas.Edges;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("RemoveEdges", true, true)]
	public class RemoveEdgesCommand : RemoveDocumentsCommand
	{
		public const string Key = "RemoveEdges";

		/// <summary>
		/// Null until ExecutionBody runs. It then holds one entry per removed id, in the same order
		/// as the ids.
		/// </summary>
		private Documents.EdgeData[] _removedEdges = null;

		public RemoveEdgesCommand(IContext document)
			: base(document)
		{
			if (document is Documents.QuestionDocument)
			{
				base.ForceContext = true;
				this.SupportUndo = true;
			}
			else
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(Documents.QuestionDocument));
			}
		}

		public RemoveEdgesCommand(IContext document, object[] args)
			: base(document, args)
		{
			if (document is Documents.QuestionDocument)
			{
				base.ForceContext = true;
				this.SupportUndo = true;
			}
			else
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(Documents.QuestionDocument));
			}
		}

		public Documents.EdgeData[] RemovedEdgeData
		{
			get
			{
				return this._removedEdges;
			}
		}

		/// <summary>
		/// Throws on a null array. An empty array passes zero ids to the base command.
		/// </summary>
		public void Execute(Edge[] edgesToRemove)
		{
			if (edgesToRemove == null)
			{
				throw Exceptions.NullReference("edgesToRemove");
			}
			string[] idsToRemove = new string[edgesToRemove.Length];
			for (int i = 0; i < edgesToRemove.Length; i++)
			{
				idsToRemove[i] = edgesToRemove[i].EID;
			}
			base.Execute(idsToRemove);
		}

		public void SilentExecute(Edge[] edgesToRemove)
		{
			if (edgesToRemove == null)
			{
				throw Exceptions.NullReference("edgesToRemove");
			}
			string[] idsToRemove = new string[edgesToRemove.Length];
			for (int i = 0; i < edgesToRemove.Length; i++)
			{
				idsToRemove[i] = edgesToRemove[i].EID;
			}
			base.SilentExecute(idsToRemove);
		}


		public override void ExecutionBody()
		{
			// The edge data must be read here, before base.ExecutionBody removes the edge
			// documents from the table.
			this._removedEdges = new Documents.EdgeData[base.IdsToRemove.Length];
			for (int i = 0; i < base.IdsToRemove.Length; i++)
			{
				this._removedEdges[i] = (_env.RDT.GetDocument(base.IdsToRemove[i]) as Documents.EdgeDocument).EdgeData;
			}
			base.ExecutionBody();
			for (int i = 0; i < this._removedEdges.Length; i++)
			{
				// End elements no longer in the table are skipped, and so are end elements that
				// are not parameterized.
				if (_env.RDT.ContainsDocument(_removedEdges[i].EndPointDID))
				{
					Core.InformationSharing.Documents.Slicers.IParameterizedDocument doc = _env.RDT.GetDocument(_removedEdges[i].EndPointDID) as Core.InformationSharing.Documents.Slicers.IParameterizedDocument;
					if (doc != null)
					{
						// Uses the same order of parameter names as AddEdgeCommand, and only the
						// first name present is changed. "From" and "Input" are unassigned
						// entirely. "Slicers Of The Same Dimension" drops only the start element's
						// slicer, which is found again through the saved StartPointDID.
						if (doc.Parameters.Contains("From"))
						{
							UnAssignParameterCommand unAssParam = (_env.RDT.GetDocument(_removedEdges[i].EndPointDID) as Core.InformationSharing.Documents.Slicers.IParameterizedDocument).GetParameterDocument("From").CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
							unAssParam.SupportUndo = false;
							unAssParam.Execute();
						}
						else if (doc.Parameters.Contains("Slicers Of The Same Dimension"))
						{
							IDocument doc1 = _env.RDT.GetDocument(_removedEdges[i].StartPointDID);
							AssignableCollection ass = new AssignableCollection();
							ass.Add((doc1 as Core.InformationSharing.Documents.Slicers.SlicerDocument).Slicer);
							RemoveFromParameterCommand unAssParam = (_env.RDT.GetDocument(_removedEdges[i].EndPointDID) as Core.InformationSharing.Documents.Slicers.IParameterizedDocument).GetParameterDocument("Slicers Of The Same Dimension").CreateContextCommand("RemoveFromParameter") as RemoveFromParameterCommand;
							unAssParam.SupportUndo = false;
							unAssParam.Execute(ass);
						}
						else if (doc.Parameters.Contains("Input"))
						{
							UnAssignParameterCommand unAssParam = (_env.RDT.GetDocument(_removedEdges[i].EndPointDID) as Core.InformationSharing.Documents.Slicers.IParameterizedDocument).GetParameterDocument("Input").CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
							unAssParam.SupportUndo = false;
							unAssParam.Execute();
						}
					}
				}
			}
		}

		protected override string AddCommandName
		{
			get { return "AddEdge"; }
		}



		#region ICommand Members

		public override object Clone()
		{
			return new RemoveEdgesCommand(this._document);
		}

		#endregion
	}
}
