/*
 * Parses a Headers element written by HeadersWriter into a list of Header objects. It reads each
 * Header element's index and size until the Headers end tag. It skips forward to the first node
 * named Headers, and a count of 0 ends reading right there. Every header is built with
 * HeaderType.Row and AutoSize false, whether it came from the Rows or the Columns section.
 */
using System;
using System.Xml;
using System.Collections;

using LanveRel.GridServices;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class HeadersReader : AbstractReader
	{
		protected ArrayList headers = new ArrayList();
		
		public HeadersReader() : base("SSID")
		{
			
		}

		public ArrayList Headers
		{
			get{return headers;}
		}

		public override void ReadElement(XmlTextReader reader)
		{
			while(!reader.Name.Equals("Headers"))
			{
				reader.Read();
			}
			
			reader.MoveToAttribute("count");
			int counter = int.Parse(reader.Value);

			if(counter > 0)
			{
				Header h = null;
				while(!reader.Name.Equals("Headers") 
					  || !reader.NodeType.Equals(XmlNodeType.EndElement))
				{
					reader.Read();
					if(reader.Name.Equals(HeaderWriter.HEADER_TAG) 
						&& reader.NodeType.Equals(XmlNodeType.Element))
					{
						reader.MoveToAttribute("index");
						// int.Parse throws if an index or size attribute is missing or not an
						// integer.
						int index = int.Parse(reader.Value);

						reader.MoveToAttribute("size");
						int size = int.Parse(reader.Value);

						h = new Header(size,HeaderType.Row,index);
						h.AutoSize = false;
						headers.Add(h);
					}
				}
				
			}
		}
	}
}
