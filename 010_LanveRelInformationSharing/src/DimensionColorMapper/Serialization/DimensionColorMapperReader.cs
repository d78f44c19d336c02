/*
 * Reads Color elements from the color mapper section of an XML stream. Each element's key and A,
 * R, G, B attributes are read by position, and any number that fails to parse ends the read with
 * an ApplicationException.
 */
using System;
using System.Drawing;
using System.Xml;

using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.DimensionColorMapper.Serialization
{
	/// <summary>
	/// Summary description for DimensionColorMapperReader.
	/// </summary>
	public class DimensionColorMapperReader : AbstractReader
	{
		private DimensionColorMapperDocument oOwner;
		public DimensionColorMapperReader(DimensionColorMapperDocument owner) : base(owner.DID)
		{
			oOwner = owner;
		}

		/// Read one item, the current item
		public override void ReadElement(XmlTextReader reader)
		{
			// Each pass advances one node through reader.Read. The loop stops on a node named
			// DimensionColorMapperDocument or on any end element, so the caller must place the
			// reader inside the section.
			while (reader.Name != "DimensionColorMapperDocument" && reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
                if (reader.Name.Equals("Color"))
                {
                    // Attributes are taken by position, not by name: the key first, then A, R, G
                    // and B, which is the order the writer emits them.
                    reader.MoveToNextAttribute();
                    string key = reader.Value;
                    try
                    {
                        reader.MoveToNextAttribute();
                        int alpha = Int32.Parse(reader.Value);
                        reader.MoveToNextAttribute();
                        int red = Int32.Parse(reader.Value);
                        reader.MoveToNextAttribute();
                        int green = Int32.Parse(reader.Value);
                        reader.MoveToNextAttribute();
                        int blue = Int32.Parse(reader.Value);
                    }
                    catch (Exception)
                    {
                        // A parse failure in any of the four numbers is reported as this single
                        // exception type.
                        throw new System.ApplicationException("Error reading color mapper XML file");
                    }
                }
				reader.Read();
			}
		}
	}
}
