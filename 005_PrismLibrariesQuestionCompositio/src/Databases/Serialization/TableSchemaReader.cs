/*
 * Rebuilds a TableSchema from the element that TableSchemaWriter produces. GenericReader.Read has
 * already split the root attributes into the collection passed in and consumed the start tag.
 * ReadContent turns those attributes into names, dates and flags, then reads the Cols, Idxs and
 * optional Props children in that order; GenericReader.Read consumes the closing tag afterwards.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Read an XML file.
	/// </summary>
	public class TableSchemaReader : GenericReader
	{
	
		/// <summary>
		/// Defined in <see cref="GenericReader"/>.
		/// </summary>
		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			string pn = startElementAttributes["PN"];
			string dn = startElementAttributes["DN"];
			string tn = startElementAttributes["TN"];
			string sn = startElementAttributes["SN"];
			string desc = startElementAttributes["DSC"];
			string accFieldName = null;
            bool isCrossClient = false;
            // AFN is written only when the name is non-empty, so an absent key leaves the field
            // null.
            if (startElementAttributes.AllKeys.Contains("AFN"))
            {
                accFieldName = startElementAttributes["AFN"];
            }
            if (!string.IsNullOrEmpty(startElementAttributes["CROSSCLIENT"]))
            {
                // If parsing fails or the attribute is absent, isCrossClient stays false.
                bool.TryParse(startElementAttributes["CROSSCLIENT"], out isCrossClient);
            }
            long ticks;
            DateTime createdOn;
            // CDATE and MDATE hold DateTime tick counts; a missing or non-numeric value falls back
            // to DateTime.MinValue instead of throwing.
            if(!long.TryParse(startElementAttributes["CDATE"], out ticks))
            {
                createdOn = DateTime.MinValue;
            }
            else
            {
                createdOn = new DateTime(ticks);
            }
            DateTime lastModified;
            if(!long.TryParse(startElementAttributes["MDATE"], out ticks))
            {
                lastModified = DateTime.MinValue;
            }
            else
            {
                lastModified = new DateTime(ticks);
            }
            // The constructor takes the last-modified date before the created date.
            TableSchema ts = new TableSchema(pn, dn, tn, lastModified, createdOn, desc, sn);
            ts.AccumulatingFieldName = accFieldName;
            ts.CrossClient = isCrossClient;
            // An empty Cols element is consumed by ReadStartElement alone and has no end tag to
            // read, so it is handled separately.
            if (this.xtr.IsEmptyElement)
				this.xtr.ReadStartElement("Cols");
			else
			{
				this.xtr.ReadStartElement("Cols");
				DataColumnReader dcr = new DataColumnReader();
				// Each child reader consumes its whole element, so the loop stops once the reader
				// reaches the Cols end tag.
				while(this.xtr.NodeType != XmlNodeType.EndElement)
				{
					DataColumn dc = (DataColumn)dcr.Read(this.xtr);
					ts.DataColumns.Add(dc);
				}
				this.xtr.ReadEndElement();
			}
			if(this.xtr.IsEmptyElement)
				this.xtr.ReadStartElement("Idxs");
			else
			{
				this.xtr.ReadStartElement("Idxs");
				TableIndexReader tir = new TableIndexReader();
				while(this.xtr.NodeType != XmlNodeType.EndElement)
				{
					TableIndex ti = (TableIndex)tir.Read(this.xtr);
					ts.Indexes.Add(ti);
				}
				this.xtr.ReadEndElement();
			}
			// Props is read only when the reader is positioned on it, so input without that
			// element still loads, with no properties.
			if(this.xtr.Name == "Props")
			{
				if(this.xtr.IsEmptyElement)
					this.xtr.ReadStartElement(TableSchemaWriter.N_PROPERTIES);
				else
				{
					this.xtr.ReadStartElement(TableSchemaWriter.N_PROPERTIES);
					TablePropertyReader ctpr = new TablePropertyReader();
					while(this.xtr.NodeType != XmlNodeType.EndElement)
					{
						TableProperty ctp = (TableProperty)ctpr.Read(this.xtr);
						ts.Properties.Add(ctp);
					}
					this.xtr.ReadEndElement();
				}
			}
			return ts;
		}
	}
}
