/*
 * Writes one table index as an XML "Index" element. Its name, owning table name and the clustered
 * and unique flags become attributes, and each of its columns is written into a nested "Columns"
 * element. Both hooks reject null and non-index arguments before writing anything.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{

	#region TableIndexWriter Class

	public class TableIndexWriter : GenericWriter
	{

		#region Constants

		internal const string START_ELEMENT = "Index";
		
		internal const string ATTR_NAME = "Name";
		internal const string ATTR_TABLENAME = "TableName";
		internal const string ATTR_ISCLUSTERED = "IsClustered";
		internal const string ATTR_ISUNIQUE = "IsUnique";

		internal const string NODE_COLUMNS = "Columns";
		#endregion

		#region Constructors

		public TableIndexWriter()
		{
		}

		#endregion

		#region GenericWriter Overrides

			protected override void WriteStartElement(object o)
			{
				xtw.WriteStartElement(START_ELEMENT);
			}

			protected override bool WriteStartElementAttributes(object o)
			{
				if(o == null)
					throw new ArgumentNullException("o");

				if(o is ITableIndex == false)
					throw new ArgumentException("Expecting 'ITableIndex' object.");
					
				TableIndex ti = (TableIndex)o;
				xtw.WriteAttributeString(ATTR_NAME, ti.Name);
				xtw.WriteAttributeString(ATTR_TABLENAME, ti.TableName);
				// bool.ToString() writes "True" or "False" with a capital first letter, so a
				// unique, non-clustered index gets IsClustered="False" and IsUnique="True".
				xtw.WriteAttributeString(ATTR_ISCLUSTERED, ti.IsClustered.ToString());
				xtw.WriteAttributeString(ATTR_ISUNIQUE, ti.IsUnique.ToString());

				return true;
			}

			protected override void WriteContent(object o)
			{
				if(o == null)
					throw new ArgumentNullException("o");

				if(o is ITableIndex == false)
					throw new ArgumentException("Expecting 'ITableIndex' object.");
					
				TableIndex ti = (TableIndex)o;

				// The Columns element is written even when the index has no columns, which leaves
				// it empty.
				xtw.WriteStartElement(NODE_COLUMNS);
				for(int i=0; i<ti.Columns.Count; i++)
				{
					// Each column writes its own Serialize() text, passed through WriteXmlString,
					// in list order.
					WriteXmlString(ti.Columns[i].Serialize());
				}
				xtw.WriteEndElement();

			}




		#endregion

	}

	#endregion

}
