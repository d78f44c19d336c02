// Stand-in for Dundas Chart for Windows Forms (Dundas.Charting.WinControl): Chart.Serializer saves
// the chart (appearance, and the data points when Content has Data) to XML and loads it back,
// by reflection over the public settable properties of the chart and of its objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace Dundas.Charting.WinControl
{
	public class ChartSerializer
	{
		private readonly Chart _chart;

		internal ChartSerializer(Chart chart)
		{
			_chart = chart;
			Content = SerializationContent.Default;
			Format = SerializationFormat.Xml;
			NonSerializableContent = string.Empty;
			SerializableContent = string.Empty;
		}

		public SerializationContent Content { get; set; }
		/// <summary>
		/// Format is stored but never read in this stub, so Save and Load always use XML, while in
		/// Dundas SerializationFormat.Binary gives a binary stream.
		/// </summary>
		public SerializationFormat Format { get; set; }
		/// <summary>Comma separated "Class.Property" patterns ("*" matches any name) left out of Save and Load.</summary>
		public string NonSerializableContent { get; set; }
		/// <summary>
		/// SerializableContent is stored but never read in this stub, so it does not limit what is
		/// saved or loaded, unlike Dundas, where it names the properties to include.
		/// </summary>
		public string SerializableContent { get; set; }

		public void Save(Stream stream)
		{
			XmlWriterSettings s = new XmlWriterSettings { Indent = true, CloseOutput = false };
			using (XmlWriter w = XmlWriter.Create(stream, s))
				Save(w);
		}

		public void Save(string fileName)
		{
			using (FileStream f = File.Create(fileName))
				Save(f);
		}

		public void Save(TextWriter writer)
		{
			using (XmlWriter w = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, CloseOutput = false }))
				Save(w);
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Chart");
			WriteObject(writer, _chart, true);
			writer.WriteEndElement();
			writer.Flush();
		}

		public void Load(Stream stream)
		{
			XmlDocument d = new XmlDocument();
			d.Load(stream);
			Load(d);
		}

		public void Load(string fileName)
		{
			XmlDocument d = new XmlDocument();
			d.Load(fileName);
			Load(d);
		}

		public void Load(TextReader reader)
		{
			XmlDocument d = new XmlDocument();
			d.Load(reader);
			Load(d);
		}

		public void Load(XmlReader reader)
		{
			XmlDocument d = new XmlDocument();
			d.Load(reader);
			Load(d);
		}

		private void Load(XmlDocument d)
		{
			if (d.DocumentElement != null)
				ReadObject(d.DocumentElement, _chart, true);
			_chart.Invalidate();
		}

		/// <summary>Puts the chart back to a new chart's state: one "Default" area and legend, no series or titles.</summary>
		public void Reset()
		{
			_chart.ResetToDefault();
		}

		#region writing

		private void WriteObject(XmlWriter w, object o, bool root)
		{
			List<PropertyInfo> nested = new List<PropertyInfo>();
			foreach (PropertyInfo p in Properties(o, root))
			{
				if (IsSimple(p.PropertyType))
				{
					if (!p.CanWrite)
						continue;
					object v = p.GetValue(o, null);
					w.WriteAttributeString(p.Name, ToText(v));
				}
				else
					nested.Add(p);
			}
			foreach (PropertyInfo p in nested)
			{
				object v = p.GetValue(o, null);
				if (v == null)
					continue;
				if (v is IList)
				{
					// Content is checked only for the Data flag in this stub, so appearance
					// properties are always written even when Content leaves out Appearance,
					// unlike Dundas, which writes only the content the flags name.
					if (v is DataPointCollection && (Content & SerializationContent.Data) == 0)
						continue;
					w.WriteStartElement(p.Name);
					foreach (object item in (IList)v)
					{
						w.WriteStartElement(item.GetType().Name);
						WriteObject(w, item, false);
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
				else
				{
					w.WriteStartElement(p.Name);
					WriteObject(w, v, false);
					w.WriteEndElement();
				}
			}
		}

		#endregion

		#region reading

		private void ReadObject(XmlElement e, object o, bool root)
		{
			Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>();
			foreach (PropertyInfo p in Properties(o, root))
				props[p.Name] = p;
			foreach (XmlAttribute a in e.Attributes)
			{
				PropertyInfo p;
				if (props.TryGetValue(a.Name, out p) && p.CanWrite && IsSimple(p.PropertyType))
					p.SetValue(o, FromText(a.Value, p.PropertyType), null);
			}
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				PropertyInfo p;
				if (c == null || !props.TryGetValue(c.Name, out p))
					continue;
				object v = p.GetValue(o, null);
				if (v is IList)
				{
					if (v is DataPointCollection && (Content & SerializationContent.Data) == 0)
						continue;
					IList list = (IList)v;
					if (v is SeriesCollection && (Content & SerializationContent.Data) == 0)
					{
						// appearance only (a template): the stored series style the chart's own series, in order
						int i = 0;
						foreach (XmlNode cn in c.ChildNodes)
						{
							XmlElement ie = cn as XmlElement;
							if (ie == null || i >= list.Count)
								continue;
							ie.RemoveAttribute("Name");
							ReadObject(ie, list[i++], false);
						}
						continue;
					}
					list.Clear();
					Type itemType = ItemType(list);
					foreach (XmlNode cn in c.ChildNodes)
					{
						XmlElement ie = cn as XmlElement;
						if (ie == null)
							continue;
						object item = Activator.CreateInstance(itemType);
						ReadObject(ie, item, false);
						list.Add(item);
					}
				}
				else if (v != null)
					ReadObject(c, v, false);
			}
		}

		private static Type ItemType(IList list)
		{
			for (Type t = list.GetType(); t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.ObjectModel.Collection<>))
					return t.GetGenericArguments()[0];
			return typeof(object);
		}

		#endregion

		#region properties and values

		private IEnumerable<PropertyInfo> Properties(object o, bool root)
		{
			HashSet<string> seen = new HashSet<string>();
			foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetIndexParameters().Length > 0 || !seen.Add(p.Name))
					continue;
				// of the chart control itself only the chart's own settings (and its back color) are kept
				if (root && p.DeclaringType.Assembly != typeof(Chart).Assembly && p.Name != "BackColor")
					continue;
				if (!IsSimple(p.PropertyType) && (p.PropertyType.IsArray || p.PropertyType.Namespace != typeof(Chart).Namespace))
					continue;
				if (IsExcluded(o.GetType(), p.Name))
					continue;
				yield return p;
			}
		}

		private bool IsExcluded(Type t, string property)
		{
			if (string.IsNullOrEmpty(NonSerializableContent))
				return false;
			foreach (string part in NonSerializableContent.Split(','))
			{
				string pattern = part.Trim();
				int dot = pattern.LastIndexOf('.');
				if (dot < 0)
					continue;
				if (Matches(pattern.Substring(dot + 1), property) && MatchesType(pattern.Substring(0, dot), t))
					return true;
			}
			return false;
		}

		private static bool MatchesType(string pattern, Type t)
		{
			for (; t != null; t = t.BaseType)
				if (Matches(pattern, t.Name))
					return true;
			return false;
		}

		private static bool Matches(string pattern, string name)
		{
			return Regex.IsMatch(name, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
		}

		private static bool IsSimple(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(double) || t == typeof(decimal)
				|| t == typeof(Color) || t == typeof(Font) || t == typeof(double[]);
		}

		private static string ToText(object v)
		{
			if (v == null)
				return string.Empty;
			if (v is Color)
			{
				Color c = (Color)v;
				return c.IsEmpty ? string.Empty : c.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
			}
			if (v is Font)
				return new FontConverter().ConvertToInvariantString(v);
			if (v is double[])
				return string.Join(";", Array.ConvertAll((double[])v, d => d.ToString("R", CultureInfo.InvariantCulture)));
			if (v is IFormattable)
				return ((IFormattable)v).ToString(v is double || v is float ? "R" : null, CultureInfo.InvariantCulture);
			return v.ToString();
		}

		private static object FromText(string s, Type t)
		{
			if (t == typeof(string))
				return s;
			if (t == typeof(Color))
				return s.Length == 0 ? Color.Empty : Color.FromArgb(int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			if (t == typeof(Font))
				return s.Length == 0 ? null : new FontConverter().ConvertFromInvariantString(s);
			if (t == typeof(double[]))
				return s.Length == 0 ? new double[0] : Array.ConvertAll(s.Split(';'), x => double.Parse(x, CultureInfo.InvariantCulture));
			if (t.IsEnum)
				return Enum.Parse(t, s);
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
