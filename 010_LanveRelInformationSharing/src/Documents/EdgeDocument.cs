/*
 * Wraps an EdgeData as a history-tracked document under a QuestionDocument and keeps slicer
 * parameters in step when the edge's endpoints move. Both constructors register the document with
 * _env.RDT, and the type, DID and location properties read and write through the wrapped EdgeData.
 * After an UpdateEdgeEndPointsCommand finishes, OnCommandExecutionFinished checks which ends
 * changed and looks up the old and new end documents by DID. It then runs parameter commands on
 * the target slicer's "From" or "Slicers Of The Same Dimension" parameter so that it names the
 * slicer now at the source end. Finally it hands the command to the parent question's Visual.
 */
using System;
using System.Xml;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.Visualization.Canvas.Edges;

using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// Information document for an edge.
	/// </summary>
	[AttachContextCommand("LanveRel.InformationSharing.Commands.UpdateEdgeEndPointsCommand")]
	public class EdgeDocument : HistoryDocument
	{
		#region Members
		public const string _RootNode = "EdgeDocument";
		/// <summary>
		/// Every endpoint property reads or writes this instance, so it must not be null when they
		/// are used.
		/// </summary>
		private EdgeData oEdgeData;
		#endregion

		#region Constructors
		public EdgeDocument(QuestionDocument parent, EdgeData data) : base(parent)
		{
			oEdgeData = data;
			// Adds the document to _env.RDT, the same table OnCommandExecutionFinished queries by
			// DID for endpoint documents.
			_env.RDT.AddDocument(this);
			_name = _title = _RootNode;
		}

		/// <summary>
		/// Same as the other constructor, but hands the given DID to the base constructor.
		/// </summary>
		public EdgeDocument(QuestionDocument parent, EdgeData data, string did) : base(parent, did)
		{
			oEdgeData = data;
			_env.RDT.AddDocument(this);

			_name = _title = _RootNode;
		}
		#endregion

		#region public EdgeData EdgeData
		public EdgeData EdgeData
		{
			get
			{
				return oEdgeData;
			}

			// Replaces the wrapped instance. The other setters instead change fields of the
			// current instance, which any other holder of that EdgeData also sees.
			set
			{
				oEdgeData = value;
			}
		}
		#endregion

		#region public int Type { get; }
		/// <summary>
		/// Read-only, as in EdgeData; the type changes only by assigning a whole new EdgeData.
		/// </summary>
		public int Type
		{
			get
			{
				return oEdgeData.Type;
			}
		}
		#endregion

		#region public HotSpotLocation StartPointLocation
		public HotSpotLocation StartPointLocation
		{
			get
			{
				return oEdgeData.StartPointLocation;
			}

			set
			{
				oEdgeData.StartPointLocation = value;
			}
		}
		#endregion

		#region public HotSpotLocation EndPointLocation
		public HotSpotLocation EndPointLocation
		{
			get
			{
				return oEdgeData.EndPointLocation;
			}

			set
			{
				oEdgeData.EndPointLocation = value;
			}
		}
		#endregion

		#region public string StartPointDID
		public string StartPointDID
		{
			get
			{
				return oEdgeData.StartPointDID;
			}
			set
			{
				oEdgeData.StartPointDID = value;
			}
		}
		#endregion

		#region public string EndPointDID
		public string EndPointDID
		{
			get
			{
				return oEdgeData.EndPointDID;
			}
			set
			{
				oEdgeData.EndPointDID = value;
			}
		}
		#endregion

        #region Public Methods
        /// <summary>
        /// Runs the base handling first, then acts only on UpdateEdgeEndPointsCommand. Two cases
        /// depend on which ends the command reports as changed: only the start, or the end with or
        /// without the start. When neither end changed, no parameter is touched, but the parent
        /// question's Visual still receives the command after both checks.
        /// </summary>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);

            // only for UpdateEdgeEndPoints:
            if (source is UpdateEdgeEndPointsCommand)
            {
                UpdateEdgeEndPointsCommand cmd = source as UpdateEdgeEndPointsCommand;

                // Source-only move: the target is the unchanged end document, and its slicer
                // parameter is switched from the previous source's slicer to the new one.
                if (cmd.StartPointElementChanged && !cmd.EndPointElementChanged)
                {
                    // The end did not change, so the new end DID names the same target as the
                    // previous one.
                    IDocument endPointDoc = _env.RDT.GetDocument(cmd.NewEdgeData.EndPointDID);
                    if (endPointDoc is SlicerDocument)
                    {
                        // A start document that is not a slicer yields no slicer and is skipped.
                        IDocument startPointDoc = _env.RDT.GetDocument(cmd.PreviousEdgeData.StartPointDID);
                        IDocument newStartPointDoc = _env.RDT.GetDocument(cmd.NewEdgeData.StartPointDID);

                        SlicerDocument endPointSlicerDoc = endPointDoc as SlicerDocument;
                        // Either source may be a non-slicer document; a null slicer here means
                        // that side is neither added nor removed.
                        Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer startPointSlicer = startPointDoc is SlicerDocument ? (startPointDoc as SlicerDocument).Slicer : null;
                        Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newStartPointSlicer = newStartPointDoc is SlicerDocument ? (newStartPointDoc as SlicerDocument).Slicer : null;

                        Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer thisSlicer = endPointSlicerDoc.Slicer;

                        // "From" is checked first, so a slicer that has both parameters only gets
                        // its From updated.
                        if (thisSlicer.Parameters.Contains("From"))
                        {
                            ParameterDocument fromParameterDoc = endPointSlicerDoc.GetParameterDocument("From");
                            if (fromParameterDoc != null)
                            {
                                // When the new source is a slicer, it is assigned to From with no
                                // separate unassign step. Otherwise From is cleared, and only if
                                // the previous source was a slicer.
                                if (newStartPointSlicer != null)
                                {
                                    // Parameter commands take their input as an
                                    // AssignableCollection, here holding just the new source
                                    // slicer.
                                    Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection ac = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();
                                    ac.Add(newStartPointSlicer);
                                    AssignParameterCommand assignCmd = fromParameterDoc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
                                    // SupportUndo is cleared before Execute, as it is for every
                                    // parameter command run in this method.
                                    assignCmd.SupportUndo = false;
                                    assignCmd.Execute(ac);
                                }
                                else if (startPointSlicer != null)
                                {
                                    UnAssignParameterCommand unAssignCmd = fromParameterDoc.CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
                                    unAssignCmd.SupportUndo = false;
                                    unAssignCmd.Execute();
                                }
                            }
                        }
                        else if (thisSlicer.Parameters.Contains("Slicers Of The Same Dimension"))
                        {
                            ParameterDocument p = endPointSlicerDoc.GetParameterDocument("Slicers Of The Same Dimension");
                            if (p != null)
                            {
                                // This parameter holds several slicers, so the old source is
                                // removed and the new one inserted as separate steps, each skipped
                                // when its side is not a slicer. Example: moving the source from
                                // slicer A to slicer B removes A, then inserts B.
                                if (startPointSlicer != null)
                                {
                                    RemoveFromParameterCommand removeCmd = p.CreateContextCommand("RemoveFromParameter") as RemoveFromParameterCommand;
                                    removeCmd.SupportUndo = false;
                                    removeCmd.Execute(new AssignableCollection(new IAssignable[] {startPointSlicer}));
                                }
                                if (newStartPointSlicer != null)
                                {
                                    InsertToParameterCommand insertCmd = p.CreateContextCommand("InsertToParameter") as InsertToParameterCommand;
                                    insertCmd.SupportUndo = false;
                                    insertCmd.Execute(new AssignableCollection(new IAssignable[] { newStartPointSlicer }));
                                }

                            }
                        }
                    }
                }
                // Takes the old source out of the old target and adds the new source to the new
                // one; when both ends changed, only this check runs.
                if (cmd.EndPointElementChanged)
                {
                    // The DIDs are mixed: the source to add comes from the new edge data, while
                    // the source to remove and the old target come from the previous edge data.
                    IDocument startPointDoc = _env.RDT.GetDocument(cmd.NewEdgeData.StartPointDID);
                    IDocument previousStartPointDoc = _env.RDT.GetDocument(cmd.PreviousEdgeData.StartPointDID);
                    IDocument previousEndPointDoc = _env.RDT.GetDocument(cmd.PreviousEdgeData.EndPointDID);
                    IDocument newEndPointDoc = _env.RDT.GetDocument(cmd.NewEdgeData.EndPointDID);

                    SlicerDocument previousEndPointSlicerDoc = previousEndPointDoc as SlicerDocument;
                    SlicerDocument newEndPointSlicerDoc = newEndPointDoc as SlicerDocument;
                    Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer startPointSlicer = startPointDoc is SlicerDocument ? (startPointDoc as SlicerDocument).Slicer : null;
                    Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer previousStartPointSlicer = previousStartPointDoc is SlicerDocument ? (previousStartPointDoc as SlicerDocument).Slicer : null;

                    // Runs only when the old target and old source are slicers, so the old source
                    // is removed there first and then the new source is added to the new target.
                    if (previousEndPointDoc is SlicerDocument && previousStartPointSlicer != null)
                    {
                        // UnAssign takes no argument, so From is cleared whatever it holds; the
                        // same-dimension branch removes only the previous source slicer.
                        if (previousEndPointSlicerDoc.Slicer.Parameters.Contains("From"))
                        {
                            ParameterDocument fromParameterDoc = previousEndPointSlicerDoc.GetParameterDocument("From");
                            if (fromParameterDoc != null)
                            {
                                UnAssignParameterCommand unAssignCmd = fromParameterDoc.CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
                                unAssignCmd.SupportUndo = false;
                                unAssignCmd.Execute();
                            }
                        }
                        else if (previousEndPointSlicerDoc.Slicer.Parameters.Contains("Slicers Of The Same Dimension"))
                        {
                            ParameterDocument p = previousEndPointSlicerDoc.GetParameterDocument("Slicers Of The Same Dimension");
                            if (p != null)
                            {
                                RemoveFromParameterCommand removeCmd = p.CreateContextCommand("RemoveFromParameter") as RemoveFromParameterCommand;
                                removeCmd.SupportUndo = false;
                                removeCmd.Execute(new AssignableCollection(new IAssignable[] { previousStartPointSlicer}));
                            }
                        }
                    }
                    // Adding to the new target mirrors the removal: the current source slicer is
                    // assigned to From or inserted into the same-dimension list. Example: dragging
                    // the target end from T1 to T2 with source S removes S from T1 and adds S to
                    // T2.
                    if (newEndPointDoc is SlicerDocument && startPointSlicer != null)
                    {
                        if (newEndPointSlicerDoc.Slicer.Parameters.Contains("From"))
                        {
                            ParameterDocument fromParameterDoc = newEndPointSlicerDoc.GetParameterDocument("From");
                            if (fromParameterDoc != null)
                            {
                                AssignParameterCommand assignCmd = fromParameterDoc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
                                assignCmd.SupportUndo = false;
                                assignCmd.Execute(new AssignableCollection(new IAssignable[] { startPointSlicer }));
                            }
                        }
                        else if (newEndPointSlicerDoc.Slicer.Parameters.Contains("Slicers Of The Same Dimension"))
                        {
                            ParameterDocument p = newEndPointSlicerDoc.GetParameterDocument("Slicers Of The Same Dimension");
                            if (p != null)
                            {
                                InsertToParameterCommand insertCmd = p.CreateContextCommand("InsertToParameter") as InsertToParameterCommand;
                                insertCmd.SupportUndo = false;
                                insertCmd.Execute(new AssignableCollection(new IAssignable[] { startPointSlicer }));
                            }
                        }
                    }
                }
                (this.Parent as QuestionDocument).Visual.HandleCommandAfterExecution(source, e);
            }
        }

        /// <summary>
        /// Writing is delegated to EdgeDocumentWriter, which receives the ssid and whether history
        /// is written with the document.
        /// </summary>
        public override void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            EdgeDocumentWriter gWriter = new EdgeDocumentWriter(ssid, this, shouldSerializeHistory);
            gWriter.Serialize(writer);
        }
        #endregion
    }
}
