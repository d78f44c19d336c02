/*
 * Writes every record of a matrix iterator as a Tuples element with size and count attributes.
 * Each record becomes a T element with one M child per member's unique name, which TuplesReader
 * reads back.
 */
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using System.Text;

namespace LanveRel.GridServices.Serialization
{
	public class TuplesWriter
	{
		protected IMatrixIterator iterator;

		public static string TUPLES_TAG = "Tuples";
		public static string TUPLE_TAG = "T";
		public static string MEMBER_TAG = "M";

		public TuplesWriter(IMatrixIterator iterator)
		{
			this.iterator = iterator;
		}

		public void Serialize(XmlTextWriter xtw)
		{
			StringBuilder key = new StringBuilder();

			iterator.Reset();

			xtw.WriteStartElement(TUPLES_TAG);


			// The size comes from the current record right after Reset, before the first MoveNext.
			xtw.WriteAttributeString("size", iterator.CurrentRecord.Length.ToString());
			xtw.WriteAttributeString("count", iterator.Count.ToString());

			while(iterator.MoveNext())
			{
				
				xtw.WriteStartElement(TUPLE_TAG);

				key = new StringBuilder();

				for(int i = 0; i < iterator.CurrentRecord.Length; i++)
				{
					xtw.WriteStartElement(MEMBER_TAG);
					xtw.WriteString(iterator.CurrentRecord[i].Member.UniqueName);					
					xtw.WriteEndElement();
				}

				xtw.WriteString(key.ToString());
				xtw.WriteEndElement();
			}
							
			xtw.WriteEndElement();
		}		
	}
}
