using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	/// <summary>
	/// Encapsulates a DateTime and a value associated with that date.
	/// </summary>
	public class TimeValue : IDictionaryElement {

		double timeValue;
		string key;
		bool hasValue;
		DateTime dateTime;

		public TimeValue(DateTime dt, double timeValue) {
			
			this.dateTime = dt;
			// The key is the long date string in the current culture, so two values on the same
			// day share a key, and the key changes with the culture.
			this.key = dt.ToLongDateString();
			this.timeValue = timeValue;
			hasValue = true;
		}

		#region Serialization

		/// <summary>
		/// Encodes xml to TimeValue.
		/// </summary>
		internal TimeValue(string xml) {
			StringReader sr = new StringReader(xml);
			XmlTextReader xtr = new XmlTextReader(sr);
			xtr.XmlResolver = null;

			while (xtr.Read()) {

				if (xtr.Name.Equals("TimeValue") && xtr.NodeType == XmlNodeType.EndElement) {
					return;
				}
				else if (xtr.Name.Equals("TimeValue")) {
					// A number in Date is read as ticks, which is what Serialize writes. Anything
					// else is parsed as a date string. A missing Value attribute makes
					// double.Parse throw.
					xtr.MoveToAttribute("Date");

					double d;
					DateTime date;

					// hasValue is not set on this path and keeps its default of false.
					if (double.TryParse(xtr.Value, System.Globalization.NumberStyles.Float, null, out d)) {
						date = new DateTime((long)d);
					}
					else {
						date = DateTime.Parse(xtr.Value);
					}

					xtr.MoveToAttribute("Value");
					double value = double.Parse(xtr.Value);

					this.dateTime = date;
					this.key = date.ToLongDateString();
					this.timeValue = value;

					sr.Close();
					xtr.Close();
					return;
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets a DataTime object representing the date associated with thsi instance. 
		/// </summary>
		public DateTime DateTime {
			get {
				return this.dateTime;
			}
		}

		/// <summary>
		/// Gets a Double representing the calculated value associated with this instance.
		/// </summary>
		public double Value {
			get {
				return this.timeValue;
			}
		}

		#region IDictionaryElement Members

		object IDictionaryElement.Key {
			get {
				return this.key;
			}
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Converts data into String in memory.
		/// </summary>
		public string Serialize() {
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			XmlTextWriter xtw = new XmlTextWriter(sw);

			xtw.WriteStartElement("TimeValue"); {
				// Writing ticks rather than a formatted date lets the date be read back in any
				// culture. Value uses the current culture, which double.Parse on read also uses.
				xtw.WriteAttributeString("Date", (this.DateTime.Ticks).ToString());
				xtw.WriteAttributeString("Value", this.Value.ToString());
			} xtw.WriteEndElement();

			return sb.ToString();
		}
		#endregion
	}
}
