/*
 * Re-emits an XML node as markup. LoadXml decides whether to keep an element's text verbatim or to
 * build child sources. WriteTo then writes either that text, or a start tag with its attributes,
 * the children's output, any plain text and an end tag. The script and style subclasses build on
 * this class, and Source.Create falls back to it for unknown elements and for non-element nodes.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Prism.Web
{
	public class MarkupSource : SourceGroupSource
	{
		protected string _xmlValue, _value, _endElement, _startElement;
		protected XNode _xml;

		public MarkupSource() { }

		public MarkupSource(XNode content)
		{
			_xml = content;
		}

		public XNode Xml {  get { return _xml; } }

		public string StartElement
		{
			get
			{
				if (_startElement == null)
				{
					var elem = _xml as XElement;
					if (elem != null)
						_startElement = string.Concat("<", elem.Name.LocalName, '>');
				}
				
				return _startElement;
			}
		}

		public string EndElement
		{
			get
			{
				if (_endElement == null && _xml != null)
				{
					var elem = _xml as XElement;
					if (elem != null)
						_endElement = string.Concat("</", elem.Name.LocalName, '>');
				}

				return _endElement;
			}
		}

		public override void LoadXml(XElement root)
		{
			_xmlValue = null;
			// This should only apply to the app element.
			if (root.Parent != null && root.Parent.Name.LocalName.Equals("app", StringComparison.OrdinalIgnoreCase) && !root.Parent.GetAttBool("IsCompound", false))
			{
				_xmlValue = root.ToString();
			}
			else
			{
				// Line breaks and tabs are stripped before the checks. An element with only text
				// and no CDATA markers gets neither children nor verbatim text, so WriteTo later
				// writes its Value.
				var value = root.Value.RemoveAll(new [] { "\r", "\t", "\n" }).Trim();
				if (string.IsNullOrEmpty(value) || root.HasElements)
					base.LoadXml(root);
				else if (value.StartsWith("<![CDATA[") && value.EndsWith("]]>"))
					_xmlValue = value.Substring(9, value.Length - 12);
			}

			_xml = root;
		}

		public override void WriteTo(TextWriter writer)
		{
			if (_xmlValue != null)
			{
				writer.Write(_xmlValue);
				return;
			}

			var elem = Xml as XElement;
			if (elem == null && _xml != null)
			{
				writer.Write(_xml.ToString());
				return;
			}

			if (elem == null)
				return;

			// Only local names are written, so namespace prefixes are dropped, and attribute
			// values are written as read.
			writer.Write('<');
			writer.Write(elem.Name.LocalName);

			if (elem.HasAttributes)
			{
				foreach (var att in elem.Attributes())
				{
					writer.Write(' ');
					writer.Write(att.Name.LocalName);
					writer.Write("=\"");
					writer.Write(att.Value);
					writer.Write('"');
				}
			}

			writer.Write('>');

			foreach (var source in Sources)
				source.WriteTo(writer);

			if (!string.IsNullOrEmpty(elem.Value) && !elem.HasElements)
				writer.Write(elem.Value);

			writer.Write(EndElement);
		}

        public override string ToString()
        {
            if (_xml == null)
                return "null";

            return _xml.ToString();
        }
	}
}
