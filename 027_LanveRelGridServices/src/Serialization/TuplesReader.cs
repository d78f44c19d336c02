/*
 * Reads the Tuples element written by TuplesWriter into the matrix's indexed records. ReadElement
 * takes the tuple size and count from the attributes. DeserializeTuple turns each T element into
 * an array of member unique names, and CreateMemberRangeTuple resolves those names to members.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Serialization
{
	public class TuplesReader : AbstractReader
	{			
		protected Report report; 
		protected int tupleSize;

		public TuplesReader(Report report) : base("SSID")
		{			                        							
            this.report = report;	
		}
		public override void ReadElement(XmlTextReader reader)
		{
			reader.MoveToAttribute("size");
			tupleSize = int.Parse(reader.Value);
		
			reader.MoveToAttribute("count");
			int count = int.Parse(reader.Value);

			// With a count of zero the method returns before reading any tuple, leaving
			// IndexedRecords unchanged.
			if (count == 0)
			{								
				return;
			}

			ArrayList records = new ArrayList(count);

			while(reader.Read())
			{			

				if (reader.Name.Equals(TuplesWriter.TUPLES_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (reader.Name.Equals(TuplesWriter.TUPLE_TAG) && reader.NodeType == XmlNodeType.Element)
				{					
					records.Add(CreateMemberRangeTuple(DeserializeTuple(reader))); 
				}
			}

			report.Matrix.IndexedRecords = records;
		}

		public string[] DeserializeTuple(XmlTextReader reader)
		{
			int index = 0;

			// The array has one slot per position given by the size attribute, filled in the order
			// the M elements appear.
			string[] tuple = new string[tupleSize];

			while(reader.Read())
			{			

				if (reader.Name.Equals(TuplesWriter.TUPLE_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (reader.Name.Equals(TuplesWriter.MEMBER_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					tuple[index++] = reader.ReadString();
				}
			}

			return tuple;
		}
		protected IMember[] CreateMemberRangeTuple(string[] tuple)
		{
			IMember[] members = new IMember[tuple.Length];

			MemberRange memberRange = null;

			for(int i = 0; i < tuple.Length; i++)
			{
				// Position i is looked up by unique name in the first slicer range of dimension
				// range i, so the second name resolves against the second dimension range.
				memberRange = (report.Matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0].Children[tuple[i]] as MemberRange;
				members[i] = memberRange.Member;
			}

			return members;
		}
	}
}
