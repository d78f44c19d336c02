/*
 * Represents one entry of an ArrayResult: a result object (a member, a set or another value), an
 * optional numeric value, a style, the entry's position in the owning array and the guid of the
 * item that produced it. Captions come from the style's numeric or date-time mask, or else from
 * the member or set itself. GetLightItem flattens the entry for lightweight results. Serialization
 * writes index, owner guid and value as attributes and the style as a nested Item.Style element,
 * and Deserialize reads them back in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data.Results
{
	public class ArrayItem : ResultItem
	{
		public ArrayItem(WidgetData host, ArrayResult array) : base(host)
		{
			Array = array;
		}

		public ArrayItem(WidgetData host, ArrayResult array, string ownerItemGuid) : this(host, array)
		{
			_ownerItemGuid = ownerItemGuid;
		}

		/// <summary>
		/// A null style is replaced by an empty DataBoundStyle, so EvaluateStyle never returns null
		/// for items built through this constructor.
		/// </summary>
		internal ArrayItem(WidgetData host, ArrayResult array, object resultObject, double? resultValue, DataBoundStyle style, int index, string ownerItemGuid) : this(host, array, ownerItemGuid)
		{
			if (style == null)
			{
				style = new DataBoundStyle();
			}
			Index = index;
			Value = resultValue;
			ResultObject = resultObject;
			_style = style;
		}

		protected override DataBoundStyle EvaluateStyle()
		{
			return _style;
		}

		/// <summary>
		/// For members the order of precedence is numeric mask, then date-time mask, then the
		/// caption when the member carries date-time info, then N\A for an empty member, and
		/// finally the name. Sets use their caption, and any other object yields an empty string.
		/// </summary>
		protected override string EvaluateCaption()
		{
			if (IsMemberItem)
			{
				IMember member = (IMember)ResultObject;
				Mask styleMask;
				if (Style != null && Style.TryGetValue(StyleProperties.NumericMaskProperty, out styleMask))
				{
					return styleMask.ApplyOn(ResultObject);
				}
				if (Style != null && Style.TryGetValue(StyleProperties.DateTimeMaskProperty, out styleMask))
				{
					return styleMask.ApplyOn(ResultObject);
				}
				if (member.HasDateTimeInfo)
				{
					return member.Caption;
				}
				if (member.IsEmpty())
				{
					return "N\\A";
				}
				return member.Name;
			}
			if (IsSetItem)
			{
				Prism.Libraries.QuestionComposition.Data.Sets.Set set = (Prism.Libraries.QuestionComposition.Data.Sets.Set)ResultObject;
				return set.Caption;
			}
			return string.Empty;
		}

		public double? Value { get; private set; }

		public string OwnerItemGuid
		{
			get { return _ownerItemGuid; }
		}

		public ArrayResult Array { get; private set; }

		public int Index { get; internal set; }

		public bool IsMemberItem
		{
			get
			{
				return ResultObject is IMember;
			}
		}

		public bool IsSetItem
		{
			get
			{
				return ResultObject is Prism.Libraries.QuestionComposition.Data.Sets.Set;
			}
		}

		/// <summary>
		/// A set is reduced to its caption and flagged with isSet true. A member becomes its
		/// DateTime when it carries date-time info and its caption otherwise. Any other result
		/// object is passed through unchanged, with isSet left null.
		/// </summary>
		public LightArrayItem GetLightItem()
		{
			object value = ResultObject;
			bool? isSet = null;
			if (IsSetItem)
			{
				value = Caption;
				isSet = true;
			}
			else if (IsMemberItem)
			{
				var m = (IMember)ResultObject;
				if (m.HasDateTimeInfo)
				{
					value = m.DateTimeInfo.AsDateTime;
				}
				else
				{
					value = Caption;
				}
			}
			return new LightArrayItem(value, Style, isSet);
		}

		public static readonly string XmlRoot = typeof(ArrayItem).Name;

		/// <summary>
		/// The "i" and "og" attributes must be present; "v" is optional, and Value stays null
		/// without it. The style element is read only after the base class has consumed its part,
		/// and only if the reader then sits on Item.Style.
		/// </summary>
		public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			Index = IobjectTools.GetIntValue(attributes["i"]);
			_ownerItemGuid = attributes["og"];
			string valueAsString = null;
			if (attributes.TryGetValue("v", out valueAsString))
			{
				Value = IobjectTools.GetDoubleValue(valueAsString);
			}
			base.Deserialize(reader, attributes, ssid);
			if (reader.Name.Equals("Item.Style"))
			{
				reader.Read();
				_style = (DataBoundStyle)XmlAble.Create(reader.ReadXElement(), true);
				reader.Read();
			}
		}

		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			attributes["i"] = IobjectTools.GetStringValue(Index);
			attributes["og"] = _ownerItemGuid;
			// Value is written only when set, which matches the optional "v" read in Deserialize.
			if (Value != null)
			{
				attributes["v"] = IobjectTools.GetStringValue(Value.Value);
			}
			base.GetAttributes(attributes);
		}

		public override void Serialize(XmlTextWriter writer, string ssid)
		{
			base.Serialize(writer, ssid);
			// When no style is set, no Item.Style element is written, and Deserialize then leaves
			// _style unset.
			if (_style != null)
			{
				writer.WriteStartElement("Item.Style");
				Style.GetXml().WriteTo(writer);
				writer.WriteEndElement();
			}
		}

		private string _ownerItemGuid;
		private DataBoundStyle _style;
	}
}
