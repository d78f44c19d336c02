/*
 * Serializes an array of tables as XML. It opens a "Tables" element, then writes each table inside
 * its own "Table" element, using one TableWriter for all of them. Header and Version identify this
 * format to the GenericWriter base.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	#region TableArrayWriter

	public class TableArrayWriter : GenericWriter
	{

		#region Constants

		internal const string HEADER  = "F33A266DCCC84d3789E8B265A3EE60AB";
		internal const string VERSION = "1.0";

		internal const string START_ELEMENT = "Tables";
		internal const string NODE_TABLE = "Table";

		#endregion

		#region Constructors

		public TableArrayWriter()
		{
		}

		#endregion

		#region GenericWriter Overrides

			protected override void WriteStartElement(object o)
			{
				xtw.WriteStartElement(START_ELEMENT);
			}

			protected override void WriteContent(object o)
			{
				// The object must be an ITable[]. One TableWriter is created per call and reused
				// for every element, so tables are written in array order.
				ITable[] tables = (ITable[])o;
				TableWriter tw = new TableWriter();
				

				for(int i=0; i<tables.Length; i++)
				{
					// A null element stops the write with ArgumentException. Tables before it have
					// already been written to xtw by then.
					if(tables[i] == null)
						throw new ArgumentException("Array contains null elements.");

					xtw.WriteStartElement(NODE_TABLE);
					WriteXmlString(tw.Write(tables[i]));
					xtw.WriteEndElement();					
				}

			}

				
		#endregion

		#region Properties

		protected override string Header
		{
			get { return HEADER; }
		}

		protected override string Version
		{
			get { return VERSION; }
		}

		#endregion

	}

	#endregion

}
