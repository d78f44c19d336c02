/*
 * Reads one RangeFormat element back into an IRangeFormat for CollectionReader. It takes the key,
 * type and optional order, start, end, modifications and isSpanned attributes. It then skips ahead
 * to the nested Style element and reads it with StyleReader. The spanned flag and the range type
 * decide which concrete format class is built.
 */
using System;
using System.Xml;
 
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class RangeFormatReader : ICollectionItemReader
	{

		public RangeFormatReader()
		{

		}

		public string ELEMENT_TAG
		{
			get{return RangeFormatWriter.RANGEFORMAT_TAG;}
		}

        /// <summary>
        /// The tag is ignored, so tagged and untagged collections read the same way.
        /// </summary>
        public object ReadElement(XmlTextReader reader, object tag)
        {
            return ReadElement(reader);
        }

		public object ReadElement(XmlTextReader reader)
		{
			IRangeFormat irf = null;
			string key = string.Empty;
			RangeTypes type = RangeTypes.None;
			int order = 0;
			string start = string.Empty;
			string end = string.Empty;
			RangeFormatModification modifications = RangeFormatModification.None;
			// An element without attributes yields null.
			if(reader.HasAttributes)
			{
				reader.MoveToAttribute("key");
				key = reader.Value;

				reader.MoveToAttribute("type");
				// Enum.Parse throws on a name that is not a RangeTypes member. The names match
				// what RangeFormatWriter writes with Type.ToString().
				type = (RangeTypes)Enum.Parse(typeof(RangeTypes), reader.Value);
				
                // Missing optional attributes keep their defaults: rank 0, empty start and end, no
                // modifications, not spanned.
                if (reader.MoveToAttribute("order"))
                {
                    order = int.Parse(reader.Value);
                }
				if((reader.MoveToAttribute(RangeFormatWriter.STARTRANGE_TAG)))
				{
					start = reader.Value;
				}

				if((reader.MoveToAttribute(RangeFormatWriter.ENDRANGE_TAG)))
				{
					end = reader.Value;
				}

				if((reader.MoveToAttribute(RangeFormatWriter.MODIFICATIONS_TAG)))
				{
					modifications = (RangeFormatModification)Enum.Parse(typeof(RangeFormatModification), reader.Value);
				}
				
				bool isSpanned = false;
				if((reader.MoveToAttribute(RangeFormatWriter.SPANNED_TAG)))
				{
					// bool.Parse accepts the True or False text produced by the writer, in any
					// letter case.
					isSpanned = bool.Parse(reader.Value);
				}

				// The style is the first Style element after the attributes; the loop moves past
				// any nodes before it.
				while(!reader.Name.Equals(StyleWriter.STYLE_TAG))
				{
					reader.Read();
				}

				StyleReader stReader = new StyleReader();
				Style style = stReader.ReadElement(reader) as Style;

                // A spanned format is built from key, style and type only, and the start and end
                // read above are not used.
                if (isSpanned)
                {
                    irf = new SpannedMemberRangeFormat(key, style, type);
                }
                else
                {
                    if (type.Equals(RangeTypes.Dimension))
                    {
                        irf = new DimensionRangeFormat(key, start, end, style);
                    }
                    else if (type.Equals(RangeTypes.Levels))
                    {
                        irf = new LevelRangeFormat(key, start, end, style);
                    }
                    else if (type.Equals(RangeTypes.Members) ||
                        type.Equals(RangeTypes.VerticalMembers) ||
                        type.Equals(RangeTypes.HorizontalMembers))
                    {
                        irf = new MemberRangeFormat(key, start, end, style, type);
                    }
                    else if (type.Equals(RangeTypes.Values))
                    {
                        irf = new ValueRangeFormat(key, start, end, style);
                    }
                    else if (type.Equals(RangeTypes.Fields))
                    {
                        irf = new FieldRangeFormat(key, start, end, style);
                    }
                }

				// The order attribute becomes the format's Rank.
				irf.Rank = order;
				irf.Modifications = modifications;
			}
			return irf;
		}
	}
}
