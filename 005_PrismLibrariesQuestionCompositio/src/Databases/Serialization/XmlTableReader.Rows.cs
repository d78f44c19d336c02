using System;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public partial class XmlTableReader
	{
		/// <summary>
		/// Reads the Data element written by XmlTableWriter.WriteRows: the STblInfo element, then
		/// one Rw element per row whose attributes "_0", "_1", ... hold the values in column order.
		/// An empty attribute is a null value. Text columns hold the ordinals the writer put in
		/// place of their values, and the STables element after the rows puts the values back.
		/// </summary>
		private DataRowCollection ReadRows()
		{
			DataRowCollection rows = new DataRowCollection();
			this.xtr.MoveToContent();
			if (this.xtr.IsEmptyElement)
			{
				this.xtr.ReadStartElement(XmlTableWriter.N_DATA);
				return rows;
			}
			this.xtr.ReadStartElement(XmlTableWriter.N_DATA);
			this.xtr.MoveToContent();
			while (this.xtr.NodeType == XmlNodeType.Element)
			{
				if (this.xtr.Name == XmlTableWriter.N_ROW)
				{
					object[] items = new object[this.xtr.AttributeCount];
					for (int i = 0; i < items.Length; i++)
					{
						string value = this.xtr.GetAttribute(XmlTableWriter.A_INDEX + i);
						items[i] = (value == null || value == XmlTableWriter.NULL) ? null : value;
					}
					rows.Add(items);
				}
				else if (this.xtr.Name == XmlTableWriter.N_STABLES)
				{
					// One Rw per column; attribute "_n" of a text column's Rw is the value of ordinal n.
					XmlReader tables = this.xtr.ReadSubtree();
					for (int column = 0; tables.ReadToFollowing(XmlTableWriter.N_ROW); column++)
						for (int r = 0; r < rows.Count; r++)
						{
							string text = column < rows[r].ItemCount && rows[r][column] != null ? tables.GetAttribute(XmlTableWriter.A_INDEX + rows[r][column]) : null;
							if (text != null)
								rows[r][column] = text;
						}
					tables.Close();
				}
				this.xtr.Skip();
				this.xtr.MoveToContent();
			}
			this.xtr.ReadEndElement();
			return rows;
		}
	}
}
