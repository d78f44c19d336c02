/*
 * Holds the ordered ArrayItems produced for a widget. It answers membership queries, converts
 * itself into a LightArrayResult and serializes to and from XML. Membership checks compare members
 * by their IAssignable UniqueID and other values by their string form against each item's light
 * ValueAsDataItem. Each item's Index equals its position: AddResultItem appends at Count, and
 * InsertResultItem renumbers the items after the insertion point. Serialization runs inside a
 * serialization context for the widget's data source, and that context's slicers and calculated
 * members are cleared afterwards even when reading or writing throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Panels;
using System.Linq;

namespace LanveRel.IntelliAppServices.Data.Results
{
	public class ArrayResult : Result, IEnumerable<ArrayItem>, IConvertibleToLightResult<LightArrayResult>
	{
		public ArrayResult(WidgetData host) : base(host)
		{
			_items = new List<ArrayItem>();
		}

		/// <summary>
		/// A null item sequence gives an empty array. The given items are copied into a new list,
		/// so later changes to the source sequence do not affect this result.
		/// </summary>
		public ArrayResult(WidgetData host, string panelName, IEnumerable<ArrayItem> items = null) : this(host)
		{
			_panelName = panelName;
			if (items == null)
			{
				items = new List<ArrayItem>(0);
			}
			_items = new List<ArrayItem>(items);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public ArrayItem this[int index]
		{
			get { return _items[index]; }
		}

		internal bool RemoveResultItems(Predicate<ArrayItem> predicate)
		{
			return _items.RemoveAll(predicate) > 0;
		}

		internal void AddResultItem(object resultObject, double? resultValue = null, DataBoundStyle style = null, SetItem ownerItem = null)
		{
			// The new item's Index is the current count, which is the position it takes once
			// appended.
			var result = new ArrayItem(Host, this, resultObject, resultValue, style, _items.Count, ownerItem.Guid);
			_items.Add(result);
		}

		internal void InsertResultItem(int index, object resultObject, double? resultValue = null, DataBoundStyle style = null, SetItem ownerItem = null)
		{
			_items.Insert(index, new ArrayItem(Host, this, resultObject, resultValue, style, index, ownerItem.Guid));
			// Every item after the insertion point shifts one place, so its Index is reassigned.
			// For example, inserting at 1 into items indexed 0, 1, 2 renumbers the old items 1 and
			// 2 to 2 and 3.
			for (int i = index + 1; i < _items.Count; i++)
			{
				_items[i].Index = i;
			}
		}

		/// <summary>
		/// Builds two lookups from assignable items only: one by UniqueID for member input, and one
		/// by light ValueAsDataItem for other input, which is compared through ToString. It then
		/// splits data into intersection and missing. The result is true only when nothing is
		/// missing, so empty data also returns true.
		/// </summary>
		public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
		{
			var missingItems = new List<object>();
			var intersectionItems = new List<object>();
			missing = missingItems;
			intersection = intersectionItems;
			var intersectionDict = new Dictionary<string, bool>();
			var uniqueValuesDict = new Dictionary<string, bool>();
			foreach (var item in _items.Where(item => item.IsAssignableItem))
			{
				intersectionDict[((IAssignable)item.ResultObject).UniqueID] = true;
				uniqueValuesDict[item.GetLightItem().ValueAsDataItem] = true;
			}
			foreach (var d in data)
			{
				bool isMember = d is IMember;
				bool isUnique = isMember ? intersectionDict.ContainsKey(((IAssignable)((IMember)d)).UniqueID) : uniqueValuesDict.ContainsKey(d.ToString());
				if (isUnique)
				{
					intersectionItems.Add(d);
				}
				else
				{
					missingItems.Add(d);
				}
			}
			return missingItems.Count == 0;
		}

		public override bool Contains(SetItem dataItem, IEnumerable<object> data)
		{
			var intersectionDict = new Dictionary<string, bool>();
			var uniqueValuesDict = new Dictionary<string, bool>();
			foreach (var item in _items.Where(item => item.IsAssignableItem))
			{
				intersectionDict[((IAssignable)item.ResultObject).UniqueID] = true;
				uniqueValuesDict[item.GetLightItem().ValueAsDataItem] = true;
			}
			bool isIntersection = true;
			// Stops at the first value that is not found; empty data leaves isIntersection true.
			foreach (var d in data)
			{
				bool isMember = d is IMember;
				isIntersection = isMember ? intersectionDict.ContainsKey(((IAssignable)((IMember)d)).UniqueID) : uniqueValuesDict.ContainsKey(d.ToString());
				if (!isIntersection)
				{
					break;
				}
			}
			return isIntersection;
		}

		/// <summary>
		/// This overload checks every member item, not only assignable ones, and matches a
		/// non-member against every item's light value. A null value is never contained.
		/// </summary>
		public override bool Contains(SetItem dataItem, object data)
		{
			if (data is IMember)
			{
				var uniqueId = ((IAssignable)((IMember)data)).UniqueID;
				return _items.FirstOrDefault(i => i.IsMemberItem && ((IAssignable)((IMember)i.ResultObject)).UniqueID.Equals(uniqueId)) != null;
			}
			else if (data == null)
			{
				return false;
			}
			else
			{
				string value = data.ToString();
				return _items.FirstOrDefault(i => i.GetLightItem().ValueAsDataItem == value) != null;
			}
		}

		public override IEnumerable<object> GetData(SetItem dataItem)
		{
			return _items.Select(item => item.ResultObject);
		}

		/// <summary>
		/// Only items whose result object is assignable are added, in list order.
		/// </summary>
		public override void CopyAssignables(IAssignableCollection assignables)
		{
			if (_items == null)
			{
				return;
			}
			var resultObjects = _items.Where(item => item.IsAssignableItem).Select(item => (IAssignable)item.ResultObject);
			foreach (IAssignable resultObject in resultObjects)
			{
				assignables.Add(resultObject);
			}
		}

		public override IEnumerator GetEnumerator()
		{
			if (_items == null)
			{
				return null;
			}
			return _items.GetEnumerator();
		}

		public override bool IsEmpty
		{
			get { return _items != null && _items.Count == 0; }
		}

		/// <summary>
		/// Each light item is keyed by its ValueAsDataItem, so selected data items can be mapped
		/// back to captions. When two items share a value, the later item wins.
		/// </summary>
		public LightArrayResult GetLightResult()
		{
			var result = new LightArrayResult();
			var resultDictionary = new Dictionary<string, LightArrayItem>();
			var items = result.Items = new LightArrayItem[Count];
			for (int i = 0; i < _items.Count; i++)
			{
				items[i] = _items[i].GetLightItem();
				resultDictionary[items[i].ValueAsDataItem] = items[i];
			}
			if (Host.SelectionPanel is MDTSelectionPanel)
			{
				var mdtPanel = (MDTSelectionPanel)Host.SelectionPanel;
				// Selected names are deduplicated. The markers @@ALL@@ and @@NULL@@ are copied as
				// they are, and a name with no matching item leaves a null caption at its
				// position.
				result.SelectedDataItems = mdtPanel.Items.Select(item => item.Name).Distinct().ToArray();
				result.SelectedItems = new string[result.SelectedDataItems.Length];
				for (int i = 0; i < result.SelectedDataItems.Length; i++)
				{
					if (result.SelectedDataItems[i] == "@@ALL@@")
					{
						result.SelectedItems[i] = "@@ALL@@";
					}
					else if (result.SelectedDataItems[i] == "@@NULL@@")
					{
						result.SelectedItems[i] = "@@NULL@@";
					}
					else
					{
						LightArrayItem liteItem;
						if (resultDictionary.TryGetValue(result.SelectedDataItems[i], out liteItem))
						{
							result.SelectedItems[i] = liteItem.Caption;
						}
					}
				}

			}
			else if (Host.SelectionPanel is SingleDimensionSelectionPanel)
			{
				var panel = (SingleDimensionSelectionPanel)Host.SelectionPanel;
				// Single-dimension panels use member captions for both the displayed and the data
				// arrays, and the two properties then share one array instance.
				result.SelectedItems = panel.SelectedMembers.Select(m => m.Caption).ToArray();
				result.SelectedDataItems = result.SelectedItems;
			}
			return result;
		}

		private const string XmlItemsNode = "Items";
		private string _panelName;
		private List<ArrayItem> _items;

		IEnumerator<ArrayItem> IEnumerable<ArrayItem>.GetEnumerator()
		{
			if (_items == null)
			{
				return null;
			}
			return _items.GetEnumerator();
		}

		/// <summary>
		/// Expects "count" and "panelName" attributes. With a count of zero, it only steps past an
		/// Items element if one is present. With items but no data source, it asserts, skips to the
		/// end of Items and returns without reading any item.
		/// </summary>
		public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			_items = new List<ArrayItem>();
			int count = IobjectTools.GetIntValue(attributes["count"]);
			_panelName = attributes["panelName"];
			if (count == 0)
			{
				if (reader.Name.Equals(XmlItemsNode))
				{
					reader.Read();
				}
				return;
			}
			DataSourceDocument datasourceDocument = Host.Datasource;
			if (datasourceDocument == null)
			{
				ErrorReporting.Assert(false, "ArrayResult", "Deserialize", "Has Items, but no datasourceid");
				AbstractReader.ReadToSt(reader, XmlItemsNode, XmlNodeType.EndElement);
				reader.Read();
				return;
			}
			// The context is fetched before any item is read so that the finally block can clear
			// it. Each item is read with the host and this array as construction data.
			SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, datasourceDocument.DID, false, false);
			reader.Read();
			try
			{
				object[] data = new object[] { Host, this };
				for (int i = 0; i < count; i++)
				{
					try
					{
						_items.Add((ArrayItem)reader.ReadIobject(ssid, data));
					}
					catch (Exception iobj)
					{
						// A failing item is reported, and the reader skips to that item's end
						// element so the remaining items can still be read. The failed item is
						// simply absent, and the items after it keep their serialized Index
						// values.
						ErrorReporting.Assert(false, new PrismExceptionWrap(iobj, true, "ArrayResult.Deserialize"));
						AbstractReader.ReadToSt(reader, ArrayItem.XmlRoot, XmlNodeType.EndElement);
					}
				}
			}
			finally
			{
				sc.ClearAllSlicers();
				sc.ClearAllCalculatedMembers();
			}
			// Steps past the closing Items element.
			reader.Read();
		}

		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			if (_items == null)
			{
				_items = new List<ArrayItem>();
			}
			attributes["count"] = IobjectTools.GetStringValue(_items.Count);
			attributes["panelName"] = _panelName;
		}

		public override void Serialize(XmlTextWriter writer, string ssid)
		{
			// An empty array writes no Items element, which matches Deserialize treating a count
			// of zero as having nothing more to read.
			if (Count == 0)
			{
				return;
			}
			writer.WriteStartElement(XmlItemsNode);
			SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, Host.DatasourceId, false, false);
			try
			{
				for (int i = 0; i < _items.Count; i++)
				{
					_items[i].Save(writer, ssid);
				}
			}
			finally
			{
				sc.ClearAllSlicers();
				sc.ClearAllCalculatedMembers();
			}
			writer.WriteEndElement();
		}
	}
}
