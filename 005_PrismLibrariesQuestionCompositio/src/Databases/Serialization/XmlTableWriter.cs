/*
 * Serializes an IDbReader as one DbReader element holding a Schema part and a Data part.
 * WriteSchema emits the table's identity attributes with Cols and Idxs children. WriteRows then
 * reads the table forward through Read, writing STblInfo, one Rw per row, and STables. By the time
 * Write returns, the source reader has been read to its end.
 */
using System.Xml;
using System.Collections.Generic;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Write table XML files 
	/// </summary>
	public class XmlTableWriter
	{
		public const string ROOT = "DbReader";
		public const string N_SCHEMA = "Schema";
		public const string N_COLUMNS = "Cols";
		public const string N_INDEXES = "Idxs";
		public const string N_PROPERTIES = "Props";
		public const string N_DATA = "Data";
		public const string N_ROW = "Rw";
		public const string N_STBLINFO = "STblInfo";
		public const string N_STABLES = "STables";

		public const string A_PROVIDERNAME = "PN";
		public const string A_DATABASENAME = "DN";
		public const string A_TABLENAME = "TN";
		public const string A_SCHEMANAME = "SN";
		public const string A_DESC = "DSC";
		public const string A_CREATEDON = "CDATE";
		public const string A_LASTMODIFIED = "MDATE";
		/// <summary>
		/// Prefix of the STblInfo and Rw attribute names ("_0", "_1", ...), since an XML name
		/// cannot begin with a digit.
		/// </summary>
		public const string A_INDEX = "_";

		/// <summary>
		/// The null value.
		/// </summary>
		public const string NULL = "";
		private XmlTextWriter xtw;

		private void WriteSchema(ITableSchema schema)
		{
			xtw.WriteStartElement(N_SCHEMA);
			xtw.WriteAttributeString(A_PROVIDERNAME, schema.ProviderName);
			xtw.WriteAttributeString(A_DATABASENAME, schema.DatabaseName);
			xtw.WriteAttributeString(A_TABLENAME, schema.TableName);
			xtw.WriteAttributeString(A_SCHEMANAME, schema.SchemaName);
			xtw.WriteAttributeString(A_DESC, schema.Description);
            xtw.WriteAttributeString(A_CREATEDON, schema.CreatedOn.Ticks.ToString());
            // Unlike TableSchemaWriter, no AFN, CROSSCLIENT or Props are written, so those schema
            // details are not stored here.
            xtw.WriteAttributeString(A_LASTMODIFIED, schema.LastModified.Ticks.ToString());
            xtw.WriteStartElement(N_COLUMNS);
			DataColumnWriter dcw = new DataColumnWriter();
			for(int i = 0; i < schema.DataColumns.Count; i++)
				dcw.Write(schema.DataColumns[i], xtw);
			xtw.WriteEndElement();
			xtw.WriteStartElement(N_INDEXES);
			TableIndexWriter tiw = new TableIndexWriter();
			for(int i = 0; i < schema.Indexes.Count; i++)
				tiw.Write(schema.Indexes[i], xtw);
			xtw.WriteEndElement();
			xtw.WriteEndElement();
		}

		private void WriteRows(IDbReader table)
		{
			xtw.WriteStartElement(N_DATA);
			// Text columns are stored by per-column ordinal instead of their value: the first
			// distinct value becomes "0", the next "1", and a repeat reuses its number. STables,
			// after the rows, gives the value of each ordinal.
			Dictionary<string, string>[] textMappings = new Dictionary<string, string>[table.TableSchema.DataColumns.Count];
			// Holds the next unused ordinal for each column, starting at 0 and counted separately
			// per column.
			int[] textMappingIndices = new int[table.TableSchema.DataColumns.Count];
			int i = 0;
			IDataColumn dc;
			for(i = 0; i < table.TableSchema.DataColumns.Count; i++)
			{
				dc = table.TableSchema.DataColumns[i];
				textMappings[i] = dc.IsText ? new Dictionary<string, string>() : null;
				textMappingIndices[i] = 0;
			}
			xtw.WriteStartElement(N_STBLINFO);
			// STblInfo has one attribute per schema column, _0, _1 and so on, set to True or False
			// to mark which columns use ordinals.
			for(i = 0; i < table.TableSchema.DataColumns.Count; i++)
			{
				dc = table.TableSchema.DataColumns[i];
				if(dc.IsText)
					xtw.WriteAttributeString(A_INDEX + i, true.ToString());
				else
					xtw.WriteAttributeString(A_INDEX + i, false.ToString());
			}
			xtw.WriteEndElement();
			// Each Read call advances the source one row, so rows are written in source order in a
			// single pass.
			while(table.Read())
			{
				xtw.WriteStartElement(N_ROW);
				// The loop runs to FieldCount while the arrays are sized by the schema column
				// count, so FieldCount may not exceed that count.
				for(i = 0; i < table.FieldCount; i++)
				{

					if(table.IsNull(i))
						xtw.WriteAttributeString(A_INDEX + i, NULL);
					else if(textMappings[i] == null)
						xtw.WriteAttributeString(A_INDEX + i, table.GetValue(i).ToString());
					else
					{
						object val = table.GetValue(i);
						string strVal = val.ToString();
						string res;
						// Example: if column 2 holds a, b, a in three rows, the rows get _2 values
						// 0, 1, 0, and the column's counter ends at 2. Values are keyed by
						// ToString, so two values with the same text share an ordinal.
						if(!textMappings[i].TryGetValue(strVal, out res))
						{
							res = textMappingIndices[i].ToString();
							textMappings[i].Add(strVal, res);
							textMappingIndices[i]++;
						}
						xtw.WriteAttributeString(A_INDEX + i, res);
					}
				}
				xtw.WriteEndElement();
			}
			// One Rw per column; for a text column, attribute "_n" holds the value of ordinal n.
			xtw.WriteStartElement(N_STABLES);
			for(i = 0; i < textMappings.Length; i++)
			{
				// A Rw is written for every column, empty for non-text ones, so the nth Rw in
				// STables lines up with column n.
				xtw.WriteStartElement(N_ROW);
				// Attribute names carry the ordinal, so dictionary enumeration order does not
				// matter; in the example above, the third Rw gets _0 set to a and _1 set to b.
				if(textMappings[i] != null)
					foreach(KeyValuePair<string, string> mapping in textMappings[i])
						xtw.WriteAttributeString(A_INDEX + mapping.Value, mapping.Key);
				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();
			xtw.WriteEndElement();
		}

		public XmlTableWriter(XmlTextWriter xtw)
		{
			this.xtw = xtw;
		}

		public void Write(IDbReader table)
		{
			xtw.WriteStartElement(ROOT);
			WriteSchema(table.TableSchema);
			WriteRows(table);
			xtw.WriteEndElement();
		}
	}
}
