/*
 * Reads a generic Collection element into an ArrayList. Reading each item is delegated to an
 * ICollectionItemReader, and subclasses can hook in through ReadAttributes and OnNewItem. The item
 * reader is either created from a Type or passed in. RangeFormatCollectionReader uses this path
 * with RangeFormatReader.
 */
using System;
using System.Xml;
using System.Collections;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;

using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class CollectionReader : AbstractReader
	{
		protected int counter;
		protected ArrayList items;
		protected ICollectionItemReader itemReader;
		protected object tag = null;

		/// <summary>
		/// When a tag is set, it is passed to the item reader's two-argument ReadElement for every
		/// item.
		/// </summary>
		public CollectionReader(Type itemType, object tag) : this(itemType)
		{
			this.tag = tag;
		}

		public CollectionReader(Type itemType) : base("SSID")
		{
			// The type needs a parameterless constructor and must implement ICollectionItemReader;
			// otherwise the as-cast leaves itemReader null.
			itemReader = Activator.CreateInstance(itemType) as ICollectionItemReader;
		}

		public CollectionReader(ICollectionItemReader itemReader) : base("SSID")
		{
			this.itemReader = itemReader;
		}	

		public virtual ArrayList Items
		{
			get{return items;}
		}

		public object Tag
		{
			get{return tag;}
		}

		public virtual void OnNewItem(object item)
		{}

		public virtual void ReadAttributes(XmlTextReader reader)
		{
			return;
		}

		/// <summary>
		/// Skips forward to the first node named Collection and reads its count attribute, which
		/// sizes the list. Items are then read until the Collection end tag. The items list holds
		/// every matching element found, not just count of them. When count is 0, the method
		/// returns while still on the start element.
		/// </summary>
		public override void ReadElement(XmlTextReader reader)
		{
			while(!reader.Name.Equals(CollectionWriter.COLLECTION_TAG))
			{
				reader.Read();
			}

			reader.MoveToAttribute("count");
			counter = int.Parse(reader.Value);
			items = new ArrayList(counter);
			// Called while the reader sits on the count attribute, so a subclass can read further
			// attributes of the Collection element.
			ReadAttributes(reader);

			if(counter > 0)
			{
				while(!reader.Name.Equals(CollectionWriter.COLLECTION_TAG) 
					  || !reader.NodeType.Equals(XmlNodeType.EndElement))
				{
					reader.Read();
					if(reader.Name.Equals(itemReader.ELEMENT_TAG) 
						&& reader.NodeType.Equals(XmlNodeType.Element))
					{
						object item = null;
						if(tag != null)
						{
							item = itemReader.ReadElement(reader, tag);
						}
						else
						{
							item = itemReader.ReadElement(reader);
						}

						items.Add(item);
						OnNewItem(item);
					}
				}
			}
		}
	}

	public class RangeFormatCollectionReader : CollectionReader
	{
		public RangeFormatCollectionReader() : 
			base(typeof (Serialization.RangeFormatReader))
		{
		}
	}
}
