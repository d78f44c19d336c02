/*
 * Reads the Values element into the report matrix's value array and gives every value the report's
 * default, highlight and selection styles.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

namespace LanveRel.GridServices
{
	public class ValueRangesReader : AbstractReader
	{						
		protected Report report;

		public ValueRangesReader(Report report) : base("SSID")
		{            
            this.report = report;	
		}

		public override void ReadElement(XmlTextReader reader)
		{
			// Skips ahead to the Values element, so the reader may start on an earlier node.
			while (!reader.Name.Equals(ValueRangesWriter.VALUES_TAG))
			{
				reader.Read();
			}

			reader.MoveToAttribute("count");
			int valuesCount = int.Parse(reader.Value);

			ValueRange[] values = null;

			// A count of zero still yields a one-element array holding a single value of "0", so
			// this method never sets an empty array.
			if (valuesCount == 0)
			{
				values = new ValueRange[1];
				ValueRange v1 = new ValueRange("0");
				v1.DefaultStyle = report.Styles["VALUERANGE_DEFAULT_STYLE"];
                v1.HighlightStyle = report.Styles["VALUERANGE_HIGHLIGHT_STYLE"];
                v1.SelectionStyle = report.Styles["VALUERANGE_SELECT_STYLE"];
				values[0] = v1;										
			}
			else
			{
				// Slots whose index never appears stay null: count 3 with indices 0 and 2 leaves
				// slot 1 empty.
				values = new ValueRange[valuesCount];

				// t holds one past the index of the last value read, so a following
				// Range.DataBoundStyle goes to that value; a style seen before any value is
				// ignored.
				int t = 0;

				while (!reader.Name.Equals(IteratedValueRangesWriter.VALUES_TAG) || !reader.NodeType.Equals(XmlNodeType.EndElement))				
				{
					reader.Read();

                    if (reader.Name == "Range.DataBoundStyle" && reader.NodeType == XmlNodeType.Element && t > 0)
                    {
                        reader.Read();
                        values[t -1].DataBoundStyle = XmlAble.Create(reader.ReadXElement(), true) as DataBoundStyle;
                        reader.Read();
                    }   
					else if (reader.Name.Equals(ValueRangeWriter.VALUE_TAG) && reader.NodeType.Equals(XmlNodeType.Element))
					{
						reader.MoveToAttribute("index");
						// Each value is placed at the position given by its index attribute.
						int index = int.Parse(reader.Value);

						reader.MoveToAttribute("value");
						ValueRange v  = new ValueRange(reader.Value);	
						v.DefaultStyle = report.Styles["VALUERANGE_DEFAULT_STYLE"];
                        v.HighlightStyle = report.Styles["VALUERANGE_HIGHLIGHT_STYLE"];
                        v.SelectionStyle = report.Styles["VALUERANGE_SELECT_STYLE"];
						// An index at or past the declared count runs past the array.
						values[index] = v;
						t = index + 1;
					}						
				}
			}
			report.Matrix.Values = (ValueRange[]) values;
		}
	}
}
