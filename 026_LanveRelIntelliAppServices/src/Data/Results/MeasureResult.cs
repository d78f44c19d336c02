/*
 * Collects the per-measure values of a widget's query as an ordered list of MeasureResultItem, one
 * for each call to AddResultItem. The set-oriented queries inherited from Result report nothing
 * here, because the result holds numbers rather than set members. GetLightResult copies the items
 * into LightMeasureItem snapshots. Persistence is split: GetAttributes records the item count, and
 * Serialize and Deserialize write and read an Items element holding each item. The reader relies
 * on that count to know how many items follow.
 */
using System;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Collections.Generic;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;

using LanveRel.InformationSourceManager.Documents;

using LanveRel.IntelliAppServices.Data.Panels.Items;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data.Results
{
	public class MeasureResult : Result, IConvertibleToLightResult<LightMeasureItem[]>, IEnumerable<MeasureResultItem>, IEnumerable
	{
		private const string XmlItemsNode = "Items";

		private List<MeasureResultItem> _items;

		public int Count
		{
			get
			{
				return this._items.Count;
			}
		}

		public MeasureResultItem this[int index]
		{
			get
			{
				return this._items[index];
			}
		}

		public MeasureResult(WidgetData host) : base(host)
		{
			this._items=(new List<MeasureResultItem>());
		}

		/// <summary>
		/// Each item keeps only the Guid of its owning measure item; its caption is later found by
		/// searching the host's panels for that Guid.
		/// </summary>
		internal void AddResultItem(MeasureItem ownerItem, double? resultValue, DataBoundStyle style)
		{
			MeasureResultItem measureResultItem = new MeasureResultItem(base.Host, this, resultValue, style, ownerItem.Guid);
			this._items.Add(measureResultItem);
		}

		public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
		{
			missing=(Enumerable.Empty<object>());
			intersection=(Enumerable.Empty<object>());
			return false;
		}

		public override bool Contains(SetItem dataItem, IEnumerable<object> data)
		{
			return false;
		}

		public override bool Contains(SetItem dataItem, object data)
		{
			return false;
		}

		public override IEnumerable<object> GetData(SetItem dataItem)
		{
			return Enumerable.Empty<object>();
		}

		public override IEnumerator GetEnumerator()
		{
			if (this._items == null)
			{
				return null;
			}
			return this._items.GetEnumerator();
		}

		public override bool IsEmpty
		{
			get
			{
				return this._items != null && this._items.Count == 0;
			}
		}

		IEnumerator<MeasureResultItem> System.Collections.Generic.IEnumerable<MeasureResultItem>.GetEnumerator()
		{
			if (this._items == null)
			{
				return null;
			}
			return this._items.GetEnumerator();
		}

		/// <summary>
		/// The array is sized from Count and filled in list order, so index i in the snapshot
		/// matches this[i].
		/// </summary>
		public LightMeasureItem[] GetLightResult()
		{
			LightMeasureItem[] lightMeasureItems = new LightMeasureItem[this.Count];
			for (int i = 0; i < this._items.Count; i++)
			{
				lightMeasureItems[i]=(this._items[i].GetLightItem());
			}
			return lightMeasureItems;
		}

		/// <summary>
		/// Reads back what GetAttributes and Serialize wrote, with the "count" attribute giving the
		/// number of items to read. If the host has no datasource, the whole Items element is
		/// skipped and the result stays empty.
		/// </summary>
		public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			this._items= new List<MeasureResultItem>();
			int intValue = IobjectTools.GetIntValue(attributes["count"]);
			if (intValue == 0)
			{
				return;
			}
			DataSourceDocument datasource = base.Host.Datasource;
			if (datasource == null)
			{
				ErrorReporting.Assert(false, "ArrayResult", "Deserialize", "Has Items, but no datasourceid");
				AbstractReader.ReadToSt(reader, "Items", XmlNodeType.EndElement);
				reader.Read();
				return;
			}
			SerializationContext serializationContext = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, datasource.DID, false, false);
			// Steps from the Items start element onto the first item.
			reader.Read();
			try
			{
				// Handed to each item's reader as its host objects: the widget data and this
				// result.
				object[] host = new object[] { base.Host, this };
				for (int i = 0; i < intValue; i++)
				{
					try
					{
						this._items.Add((MeasureResultItem)IobjectTools.ReadIobject(reader, ssid, host));
					}
					catch (Exception exception)
					{
						// A failing item is reported, and the reader skips to the end of that
						// item's element so the remaining items can still be read. The failed item
						// is left out of the list.
						ErrorReporting.Assert(false, new PrismExceptionWrap(exception, true, "ArrayResult.Deserialize"));
						AbstractReader.ReadToSt(reader, ArrayItem.XmlRoot, XmlNodeType.EndElement);
					}
				}
			}
			finally
			{
				// The serialization context for this ssid and datasource is cleared in every
				// outcome, so slicers and calculated members held in it do not carry over into
				// later use.
				serializationContext.ClearAllSlicers();
				serializationContext.ClearAllCalculatedMembers();
			}
			// Steps past the Items end element.
			reader.Read();
		}

		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			if (this._items == null)
			{
				this._items=(new List<MeasureResultItem>());
			}
			// Deserialize reads the count written here to know how many items follow in the Items
			// element. A null list is replaced first so that the count is 0 rather than a failure.
			attributes["count"]=(IobjectTools.GetStringValue(this._items.Count));
		}

		public override void Serialize(XmlTextWriter writer, string ssid)
		{
			writer.WriteStartElement("Items");
			SerializationContext serializationContext = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, base.Host.DatasourceId, false, false);
			try
			{
				for (int i = 0; i < this._items.Count; i++)
				{
					IobjectTools.Save(this._items[i], writer, ssid);
				}
			}
			finally
			{
				serializationContext.ClearAllSlicers();
				serializationContext.ClearAllCalculatedMembers();
			}
			writer.WriteEndElement();
		}
	}
}
