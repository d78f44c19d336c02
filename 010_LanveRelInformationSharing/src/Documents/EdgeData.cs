/*
 * Holds one edge's endpoints as plain values: a DID and a hotspot location at each end, plus an
 * integer type. This lets an edge be kept, compared and written apart from the canvas Edge
 * objects. FromEdge and FromEdges capture these values from live Edges. Serialize writes them as a
 * single EdgeData element with five attributes, and the XmlTextReader constructor reads that
 * element back. Equals accepts either another EdgeData or a live Edge, and GetHashCode covers the
 * fields the EdgeData comparison uses.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Edges;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// Data of an edge.
	/// </summary>
	public class EdgeData
	{
		#region Members
		/// <summary>
		/// Element and attribute names shared by Serialize and the reader constructor; renaming one
		/// stops data written under the old name from being read. The root name is public so
		/// callers can recognise the element before constructing from it.
		/// </summary>
		public const string _RootNode = "EdgeData";
		private const string _TypeAtt = "Type";
		private const string _StartDIDAtt = "StartPointDID";
		private const string _EndDIDAtt = "EndPointDID";
		private const string _StartLocAtt = "StartPointLocation";
		private const string _EndLocAtt = "EndPointLocation";
        
		private string oStartPointDID;
		private string oEndPointDID;
		private HotSpotLocation oStartSpot;
		private HotSpotLocation oEndSpot;
		/// <summary>
		/// The type has no setter, so it is fixed once the instance is constructed.
		/// </summary>
		private int oType;
		#endregion

		#region Constructor
		public EdgeData(string startPointDID, HotSpotLocation startPointLocation, string endPointDID, HotSpotLocation endPointLocation, int type)
		{
			oStartPointDID = startPointDID;
			oEndPointDID = endPointDID;
			oStartSpot = startPointLocation;
			oEndSpot = endPointLocation;
			oType = type;
		}

		/// <summary>
		/// Expects the reader positioned on an EdgeData start element, and otherwise throws a
		/// DeserializationException naming the found and expected names. Attributes are looked up
		/// by name, so their order does not matter. A missing attribute leaves its field at the
		/// default: a null DID, or a type or location of 0.
		/// </summary>
		public EdgeData(XmlTextReader reader)
		{
			if (!reader.Name.Equals(EdgeData._RootNode))
			{
				throw (DeserializationException.Generate(reader.Name, EdgeData._RootNode));
			}

			if (reader.MoveToAttribute(EdgeData._TypeAtt))
			{
				// int.Parse throws on text that is not an integer, so a malformed Type attribute
				// aborts the whole read.
				oType = int.Parse(reader.Value);
			}

			if (reader.MoveToAttribute(EdgeData._StartDIDAtt))
			{
				oStartPointDID = reader.Value;
			}

			if (reader.MoveToAttribute(EdgeData._StartLocAtt))
			{
				// Serialize writes a location as its integer value, so the value is parsed as an
				// int and narrowed to byte before the enum cast.
				oStartSpot = (HotSpotLocation)(byte)int.Parse(reader.Value);
			}

			if (reader.MoveToAttribute(EdgeData._EndDIDAtt))
			{
				oEndPointDID = reader.Value;
			}

			if (reader.MoveToAttribute(EdgeData._EndLocAtt))
			{
				oEndSpot = (HotSpotLocation)(byte)int.Parse(reader.Value);
			}

			// MoveToAttribute leaves the reader on an attribute; Read moves it to the node after
			// this element's start tag, where the caller continues.
			reader.Read();
		}
		#endregion
		
		#region public int Type { get; }
		public int Type
		{
			get
			{
				return oType;
			}
		}
		#endregion
		
		#region public HotSpotLocation StartPointLocation
		public HotSpotLocation StartPointLocation
		{
			get
			{
				return oStartSpot;
			}
			set
			{
				oStartSpot = value;
			}
		}
		#endregion

		#region public HotSpotLocation EndPointLocation
		public HotSpotLocation EndPointLocation
		{
			get
			{
				return oEndSpot;
			}
			set
			{
				oEndSpot = value;
			}
		}
		#endregion

		#region public string StartPointDID
		public string StartPointDID
		{
			get
			{
				return oStartPointDID;
			}
			set
			{
				oStartPointDID = value;
			}
		}
		#endregion

		#region public string EndPointDID
		public string EndPointDID
		{
			get
			{
				return oEndPointDID;
			}
			set
			{
				oEndPointDID = value;
			}
		}
		#endregion

		#region Public Methods
        /// <summary>
        /// Hashes the same fields that Equals compares by value, so two equal instances hash
        /// alike in hash-based collections.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing. Example:
            // type 1, both DIDs null and both locations 0 give 1, 31, 961, 29791, then 923521.
            unchecked
            {
                int hash = oType;
                hash = hash * 31 + (oStartPointDID == null ? 0 : oStartPointDID.GetHashCode());
                hash = hash * 31 + (oEndPointDID == null ? 0 : oEndPointDID.GetHashCode());
                hash = hash * 31 + oStartSpot.GetHashCode();
                hash = hash * 31 + oEndSpot.GetHashCode();
                return hash;
            }
        }

		#region public override bool Equals(object obj)
		/// <summary>
		/// Matches another EdgeData, or an Edge by its elements' EIDs and hotspot locations. Any
		/// other object, including null, returns false. Throws if this edge's DIDs are null.
		/// </summary>
		public override bool Equals(object obj)
		{
			// DIDs are checked first, then locations, then type, returning false at the first
			// mismatch. The other instance's DIDs may be null, since they are only passed as
			// arguments.
			if (obj is EdgeData)
			{
				EdgeData ed = obj as EdgeData;

				if (!this.StartPointDID.Equals(ed.StartPointDID))
				{
					return false;
				}

				if (!this.EndPointDID.Equals(ed.EndPointDID))
				{
					return false;
				}

				if (!this.EndPointLocation.Equals(ed.EndPointLocation))
				{
					return false;
				}

				if (!this.StartPointLocation.Equals(ed.StartPointLocation))
				{
					return false;
				}

				int t1 = this.Type;
				if (!t1.Equals(ed.Type))
				{
					return false;
				}
			}
			else if (obj is Edge)
			{
				// An Edge is matched through the same properties FromEdge reads: each end's
				// top-level element EID for the DIDs and GetHotSpotLocation(e) for the locations.
				Edge e = obj as Edge;

				if (!this.StartPointDID.Equals(e.StartPoint.HotSpot.TopLevelElement.EID))
				{
					return false;
				}

				if (!this.EndPointDID.Equals(e.EndPoint.HotSpot.TopLevelElement.EID))
				{
					return false;
				}

				if (!this.EndPointLocation.Equals(e.EndPoint.HotSpot.GetHotSpotLocation(e)))
				{
					return false;
				}

				if (!this.StartPointLocation.Equals(e.StartPoint.HotSpot.GetHotSpotLocation(e)))
				{
					return false;
				}

				if (!this.Type.Equals(e.Type))
				{
					return false;
				}
			}
			else
			{
				return false;
			}

			return true;
		}
		#endregion

		#region public string Serialize()
		/// <summary>
		/// Serializes the EdgeData.
		/// </summary>
		public string Serialize()
		{
			// Builds a writer over a StringBuilder and reuses the writer overload, so both
			// overloads emit the same element.
			StringBuilder sb = new StringBuilder();
			StringWriter swriter = new StringWriter(sb);
			XmlTextWriter writer = new XmlTextWriter(swriter);
			Serialize(writer);
			return sb.ToString();
		}
		#endregion

		#region public void Serialize(XmlTextWriter writer)
		/// <summary>
		/// Serializes the EdgeData with a specific writer.
		/// </summary>
		/// <param name="writer">XmlTextWriter.</param>
		public void Serialize(XmlTextWriter writer)
		{
			if (writer == null)
			{
				throw (Exceptions.NullReference("writer"));
			}

			writer.WriteStartElement(EdgeData._RootNode);
			// Locations go out as integers, the form the reader constructor parses back into the
			// enum.
			writer.WriteAttributeString(EdgeData._TypeAtt, this.oType.ToString());
			writer.WriteAttributeString(EdgeData._StartDIDAtt, this.StartPointDID);
			writer.WriteAttributeString(EdgeData._StartLocAtt, ((int)this.oStartSpot).ToString());
			writer.WriteAttributeString(EdgeData._EndDIDAtt, this.EndPointDID);
			writer.WriteAttributeString(EdgeData._EndLocAtt, ((int)this.oEndSpot).ToString());
			writer.WriteEndElement();// Element
		}
		#endregion
		#endregion

		#region Static Methods
		#region public static EdgeData FromEdge(Edge edge)
		/// <summary>
		/// Each end's DID is its hotspot's top-level element EID, and its location is what that
		/// hotspot reports for this particular edge.
		/// </summary>
		public static EdgeData FromEdge(Edge edge)
		{
			return new EdgeData(
				edge.StartPoint.HotSpot.TopLevelElement.EID, edge.StartPoint.HotSpot.GetHotSpotLocation(edge),
				edge.EndPoint.HotSpot.TopLevelElement.EID, edge.EndPoint.HotSpot.GetHotSpotLocation(edge),
				edge.Type);
		}
		#endregion

		#region public static EdgeData[] FromEdges(Edge[] edges)
		/// <summary>
		/// Builds one EdgeData per edge, index for index, the same way FromEdge does; an empty
		/// array gives an empty result.
		/// </summary>
		public static EdgeData[] FromEdges(Edge[] edges)
		{
			EdgeData[] ed = new EdgeData[edges.Length];

			for (int i = 0; i < ed.Length; i++)
				ed[i] = new EdgeData(
					edges[i].StartPoint.HotSpot.TopLevelElement.EID, edges[i].StartPoint.HotSpot.GetHotSpotLocation(edges[i]),
					edges[i].EndPoint.HotSpot.TopLevelElement.EID, edges[i].EndPoint.HotSpot.GetHotSpotLocation(edges[i]),
					edges[i].Type);

			return ed;
		}
		#endregion
		#endregion
	}
}
