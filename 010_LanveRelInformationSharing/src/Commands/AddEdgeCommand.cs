/*
 * Adds an edge document to a question document and, when UpdateSlicer is on, links the two end
 * elements through a parameter. Callers pass EdgeData to Execute or SilentExecute, which store it
 * for CreateDocument. The base AddDocumentCommand then builds the EdgeDocument, after which
 * ExecutionBody puts the start element's slicer into a parameter of the end element. When the
 * command is restored from XML, the reader overload of CreateDocument builds the document instead.
 * RemoveEdgesCommand is named as the paired remove command and undoes the parameter link using the
 * same order of parameter names.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Serialization;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("AddEdge", true, true)]
	public class AddEdgeCommand : AddDocumentCommand
	{
		public const string Key = "AddEdge";

		private const string _PropagateKey = "PROP";

		/// <summary>
		/// Set only by Execute or SilentExecute; CreateDocument refuses to build an edge without
		/// it.
		/// </summary>
		private Documents.EdgeData _edgeData = null;
		/// <summary>
		/// True by default. When false, ExecutionBody adds the edge but leaves the end element's
		/// parameters untouched.
		/// </summary>
		private bool _updateSlicer = true;
		/// <summary>
		/// Only question documents are accepted; any other context throws a TypeErrorException.
		/// Context is not handed to the new edge by default, but it is forced, and the command
		/// supports undo.
		/// </summary>
		public AddEdgeCommand(IContext document)
			: base(document)
		{
			if (document is Documents.QuestionDocument)
			{
				base.GiveContextAfterAddition = false;
				base.ForceContext = true;
				this.SupportUndo = true;
			}
			else
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(Documents.QuestionDocument));
			}
		}

		public AddEdgeCommand(IContext document, object[] args)
			: base(document, args)
		{
			if (document is Documents.QuestionDocument)
			{
				base.GiveContextAfterAddition = false;
				base.ForceContext = true;
				this.SupportUndo = true;
			}
			else
			{
				throw TypeErrorException.Generate(document.GetType(), typeof(Documents.QuestionDocument));
			}
		}
		public bool UpdateSlicer
		{
			get { return _updateSlicer; }
			set { _updateSlicer = value; }
		}
		/// <summary>
		/// Throws on null data before any state changes. For this run, giveContext replaces the
		/// constructor default of false.
		/// </summary>
		public void Execute(Documents.EdgeData data, bool giveContext)
		{
			if (data == null)
			{
				throw Exceptions.NullReference("data");
			}

			base.GiveContextAfterAddition = giveContext;

			this._edgeData = data;
			Execute();
		}



		/// <summary>
		/// Same checks and stored state as Execute, but runs through the base SilentExecute.
		/// </summary>
		public void SilentExecute(Documents.EdgeData data, bool giveContext)
		{
			if (data == null)
			{
				throw Exceptions.NullReference("data");
			}

			base.GiveContextAfterAddition = giveContext;

			this._edgeData = data;
			SilentExecute();
		}


		/// <summary>
		/// The base call runs first so that NewDocument holds the created EdgeDocument before its
		/// end points are looked up in the document table.
		/// </summary>
		public override void ExecutionBody()
		{
			base.ExecutionBody();
			if (UpdateSlicer)
			{
				Core.InformationSharing.Documents.EdgeDocument doc = NewDocument as Core.InformationSharing.Documents.EdgeDocument;
				Core.InformationSharing.Documents.ElementDocument slicer1 = _env.RDT.GetDocument(doc.EdgeData.StartPointDID) as Core.InformationSharing.Documents.ElementDocument;
				Core.InformationSharing.Documents.ElementDocument slicer2 = _env.RDT.GetDocument(doc.EdgeData.EndPointDID) as Core.InformationSharing.Documents.ElementDocument;
				// Only a slicer start that feeds a parameterized end is linked; any other pair of
				// elements gives a plain edge.
				if (slicer2 is Core.InformationSharing.Documents.Slicers.IParameterizedDocument && slicer1 is Core.InformationSharing.Documents.Slicers.SlicerDocument)
				{
					Core.InformationSharing.Documents.Slicers.IParameterizedDocument pDoc = slicer2 as Core.InformationSharing.Documents.Slicers.IParameterizedDocument;
					// The start element is a slicer document here; the start slicer is
					// what gets assigned.
					Libraries.QuestionComposition.Data.Slicers.ISlicer sl1 = (slicer1 as Core.InformationSharing.Documents.Slicers.SlicerDocument).Slicer;
					// Parameter names are tried in a fixed order, and only the first one present
					// receives the slicer. "From" and "Input" go through AssignParameter, while
					// "Slicers Of The Same Dimension" goes through InsertToParameter.
					if (pDoc.Parameters.Contains("From"))
					{
						Core.InformationSharing.Documents.Slicers.ParameterDocument param = pDoc.GetParameterDocument("From");
						if (param != null)
						{
							AssignableCollection ass = new AssignableCollection();
							ass.Add(sl1);
							AssignParameterCommand com = param.CreateContextCommand("AssignParameter") as AssignParameterCommand;
							// Undo support is turned off on the nested command. RemoveEdgesCommand
							// takes the link away again when the edge is removed.
							com.SupportUndo = false;
							com.Execute(ass);
						}
					}
					else if (pDoc.Parameters.Contains("Slicers Of The Same Dimension"))
					{
						Core.InformationSharing.Documents.Slicers.ParameterDocument param = pDoc.GetParameterDocument("Slicers Of The Same Dimension");
						if (param != null)
						{
							AssignableCollection ass = new AssignableCollection();
							ass.Add(sl1);
							InsertToParameterCommand com = param.CreateContextCommand("InsertToParameter") as InsertToParameterCommand;
							com.SupportUndo = false;
							com.Execute(ass);
						}
					}
					else if (pDoc.Parameters.Contains("Input"))
					{
						Core.InformationSharing.Documents.Slicers.ParameterDocument param = pDoc.GetParameterDocument("Input");
						if (param != null)
						{
							AssignableCollection ass = new AssignableCollection();
							ass.Add(sl1);
							AssignParameterCommand com = param.CreateContextCommand("AssignParameter") as AssignParameterCommand;
							com.SupportUndo = false;
							com.Execute(ass);
						}
					}
				}
			}
		}


		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			base.SerializeCommandData(cmdata);
		}

		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			base.DeserializeCommandData(cmdata);
		}

		public Documents.QuestionDocument Document
		{
			get
			{
				return base.Document as Documents.QuestionDocument;
			}
		}

		/// <summary>
		/// Names the paired command; RemoveEdgesCommand names "AddEdge" back as its AddCommandName.
		/// </summary>
		protected override string RemoveCommandName
		{
			get { return "RemoveEdges"; }
		}

		/// <summary>
		/// Used on normal execution. Builds the edge inside the owning question document from the
		/// stored EdgeData.
		/// </summary>
		protected override IContext CreateDocument()
		{
			if (this._edgeData == null)
			{
				throw new InvalidOperationException("Cannot create EdgeDocument without EdgeData object");
			}

			Core.InformationSharing.Documents.EdgeDocument doc = new Core.InformationSharing.Documents.EdgeDocument(this.Document, this._edgeData);
			return doc;
		}

		/// <summary>
		/// Used when the command is restored from XML. An EdgeDocumentReader built with this
		/// command's CID reads the element, and the object it produces is returned as the new
		/// document.
		/// </summary>
		protected override IContext CreateDocument(System.Xml.XmlTextReader reader)
		{
			EdgeDocumentReader doc = new EdgeDocumentReader(base.CID, _env, this.Document, true);
			doc.ReadElement(reader);

			return doc.ObjectToRead as IContext;
		}



		#region ICommand Members

		/// <summary>
		/// The clone starts from the same document only, with no edge data and UpdateSlicer at its
		/// default of true.
		/// </summary>
		public override object Clone()
		{
			return new AddEdgeCommand(_document);
		}

		#endregion
	}
}
