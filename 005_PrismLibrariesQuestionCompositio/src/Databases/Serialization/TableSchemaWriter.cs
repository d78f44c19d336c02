/*
 * Serializes an ITableSchema as a single TableSchema element for GenericWriter. The start-element
 * step writes the names, description, tick-count dates, optional accumulating field and
 * cross-client flag as attributes and returns true. WriteContent then adds the Cols, Idxs and
 * Props children, each filled by its own item writer sharing the same XmlTextWriter.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Write XML files.
	/// </summary>
	public class TableSchemaWriter : GenericWriter
	{
		#region Contants

		public const string ROOT = "TableSchema";
		public const string N_COLUMNS = "Cols";
		public const string N_INDEXES = "Idxs";
		public const string N_PROPERTIES = "Props";
		public const string A_PROVIDERNAME = "PN";
		public const string A_DATABASENAME = "DN";
		public const string A_TABLENAME = "TN";
		public const string A_SCHEMANAME = "SN";
		public const string A_DESC = "DSC";
		public const string A_CREATEDON = "CDATE";
		public const string A_LASTMODIFIED = "MDATE";
        public const string A_ACCFIELD = "AFN";
        public const string A_CROSSCLIENT = "CROSSCLIENT";

		#endregion

		/// <summary>
		/// Defined in <see cref="GenericWriter"/>.
		/// </summary>
		protected override void WriteStartElement(object o)
		{
			xtw.WriteStartElement(ROOT);
		}

		/// <summary>
		/// Defined in <see cref="GenericWriter"/>.
		/// </summary>
		protected override bool WriteStartElementAttributes(object o)
		{
			// A non-ITableSchema argument becomes null here, and the first property access throws
			// NullReferenceException.
			ITableSchema ts = o as ITableSchema;
			xtw.WriteAttributeString(A_PROVIDERNAME, ts.ProviderName);
			xtw.WriteAttributeString(A_DATABASENAME, ts.DatabaseName);
			xtw.WriteAttributeString(A_TABLENAME, ts.TableName);
			xtw.WriteAttributeString(A_SCHEMANAME, ts.SchemaName);
			xtw.WriteAttributeString(A_DESC, ts.Description);
            // Dates are written as tick counts, which TableSchemaReader turns back into DateTime
            // values.
            xtw.WriteAttributeString(A_CREATEDON, ts.CreatedOn.Ticks.ToString());
            xtw.WriteAttributeString(A_LASTMODIFIED, ts.LastModified.Ticks.ToString());
            // An empty or null name writes no AFN attribute, so it reads back as null.
            if(!String.IsNullOrEmpty(ts.AccumulatingFieldName))
            {
                xtw.WriteAttributeString(A_ACCFIELD, ts.AccumulatingFieldName);
            }
            // bool.ToString writes True or False, which bool.TryParse in the reader accepts.
            xtw.WriteAttributeString(A_CROSSCLIENT, ts.CrossClient.ToString());
            return true;
		}

		/// <summary>
		/// Defined in <see cref="GenericWriter"/>.
		/// </summary>
		protected override void WriteContent(object o)
		{
			ITableSchema ts = o as ITableSchema;
			// All three child elements are written even when empty, in the order Cols, Idxs, Props
			// that the reader expects.
			xtw.WriteStartElement(N_COLUMNS);
			DataColumnWriter dcw = new DataColumnWriter();
			for(int i = 0; i < ts.DataColumns.Count; i++)
				dcw.Write(ts.DataColumns[i], xtw);
			xtw.WriteEndElement();
			xtw.WriteStartElement(N_INDEXES);
			TableIndexWriter tiw = new TableIndexWriter();
			for(int i = 0; i < ts.Indexes.Count; i++)
				tiw.Write(ts.Indexes[i], xtw);
			xtw.WriteEndElement();
			xtw.WriteStartElement(N_PROPERTIES);
			// TablePropertyWriter throws NotSupportedException for a non-string value, leaving
			// this element unfinished.
			TablePropertyWriter cpw = new TablePropertyWriter();
			for(int i = 0; i < ts.Properties.Count; i++)
				cpw.Write(ts.Properties[i], xtw);
			xtw.WriteEndElement();
		}
	}
}
