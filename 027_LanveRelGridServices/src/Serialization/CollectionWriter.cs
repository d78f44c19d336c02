/*
 * Writes an ArrayList as a Collection element with a count attribute, handing each item to an
 * ICollectionItemWriter created from a type. Subclasses can add attributes to that element or,
 * like RangeFormatCollectionWriter, wrap it in their own start element. CollectionReader reads the
 * same layout back.
 */
using System;
using System.Xml;
using System.Collections;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class CollectionWriter : AbstractWriter
	{
        public static string COLLECTION_TAG = "Collection";

		protected ArrayList items;
		protected object tag;
		protected ICollectionItemWriter itemWriter;

		public CollectionWriter(ArrayList items, Type itemType, object tag) : this(items,itemType)
		{
			this.tag = tag;
		}

		public CollectionWriter(ArrayList items, Type itemType) : base("SSID", items)
		{
			this.items = items;
			// The item type must have a parameterless constructor and implement
			// ICollectionItemWriter, or the as-cast leaves itemWriter null.
			itemWriter = System.Activator.CreateInstance(itemType) as ICollectionItemWriter;
		}

		public ArrayList Items
		{
			get{return items;}
			set{items = value;}
		}

		public object Tag
		{
			get{return tag;}
		}

		public virtual void WriteAttributes(XmlTextWriter xtw)
		{
			return;
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(COLLECTION_TAG);
			xtw.WriteAttributeString("count", items.Count.ToString());
			WriteAttributes(xtw);

			for (int i = 0; i < items.Count; i++)
			{
				// Each item's position is set on the writer before the item is written, so
				// index-aware writers can use it.
				itemWriter.CurrentIndex = i;
                // Writers that implement IOrderedCollectionItemWriter are called through that
                // interface. In either branch, a non-null tag selects the overload that takes it.
                if (itemWriter is IOrderedCollectionItemWriter)
				{
                    if (tag == null)
                        ((IOrderedCollectionItemWriter)(itemWriter as IOrderedCollectionItemWriter)).Serialize(items[i], xtw);
                    else
					    ((IOrderedCollectionItemWriter)(itemWriter as IOrderedCollectionItemWriter)).Serialize(items[i],xtw,tag);
				}
				else 
				{
					if (tag == null)
						itemWriter.Serialize(items[i],xtw);
					else
						itemWriter.Serialize(items[i],xtw,tag);
				}
			}
			xtw.WriteEndElement();
		}
	}

	public class RangeFormatCollectionWriter : CollectionWriter
	{
		public static string RANGEFORMATS_TAG = "RangeFormats";

		/// <summary>
		/// Writes the collection's inner List, wrapped in a RangeFormats element, which is the name
		/// AppearanceReader dispatches on.
		/// </summary>
		public RangeFormatCollectionWriter(RangeFormatCollection items) : 
			base(items.List, typeof (Serialization.RangeFormatWriter))
		{
			this.StartElement = RANGEFORMATS_TAG;
		}

		public override void WriteAttributes(XmlTextWriter xtw)
		{
			return;
		}
	}
}
