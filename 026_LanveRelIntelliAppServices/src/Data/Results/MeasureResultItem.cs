/*
 * Represents one measure's value within a MeasureResult. The value is stored as a nullable double
 * in ResultObject, together with a display style and the Guid of the panel item it belongs to. Its
 * caption is resolved on each access by searching the host's panels for that Guid. GetLightItem
 * copies the value, caption and style into a LightMeasureItem. Serialization extends the base: the
 * owner Guid goes into the "og" attribute, and a style, when present, is written as an Item.Style
 * element after the base content and read back in the same order.
 */
using System;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.ObjectModel;

using LanveRel.IntelliAppServices.Data.Panels.Items;

using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data.Results
{
	public class MeasureResultItem : ResultItem
	{
		private string _ownerItemGuid;

		private DataBoundStyle _style;

		public static readonly string XmlRoot = typeof(ArrayItem).Name;

		/// <summary>
		/// A null ResultObject gives an empty string. A numeric mask from the style is used when
		/// present; otherwise the value is shown in the "n" format.
		/// </summary>
		public string MaskedValue
		{
			get
			{
				double? _resultObject = (double?)this.ResultObject;
				if (!_resultObject.HasValue)
				{
					return string.Empty;
				}
				if (this.Style == null || !this.Style.TryGetValue<Mask>(StyleProperties.NumericMaskProperty, out Mask mask))
				{
					return _resultObject.Value.ToString("n");
				}
				return mask.ApplyOn(_resultObject.Value);
			}
		}

		public string OwnerItemGuid
		{
			get
			{
				return this._ownerItemGuid;
			}
		}

		public MeasureResult MeasureResult
		{
			get;
			private set;
		}

		public MeasureResultItem(WidgetData host, MeasureResult measureResult) : base(host)
		{
			this.MeasureResult=(measureResult);
		}

		internal MeasureResultItem(WidgetData host, MeasureResult measureResult, double? resultValue, DataBoundStyle style, string ownerItemGuid) : this(host, measureResult)
		{
			if (style == null)
			{
				this._style=(new DataBoundStyle());
			}
			this._ownerItemGuid=(ownerItemGuid);
			this._style=(style);
			this.ResultObject=(resultValue);
		}

		public LightMeasureItem GetLightItem()
		{
			return new LightMeasureItem((double?)this.ResultObject, this.Caption, this.Style);
		}

		protected override DataBoundStyle EvaluateStyle()
		{
			return this._style;
		}

		/// <summary>
		/// Scans every panel item on each call. An owner that is no longer present yields an empty
		/// caption rather than an error.
		/// </summary>
		protected override string EvaluateCaption()
		{
			DataPanelItem ownerItem = (from dpi in base.Host.Panels.EnumerateAll()
			where dpi.Guid == this._ownerItemGuid
			select dpi).FirstOrDefault<DataPanelItem>();
			if (ownerItem == null)
			{
				return string.Empty;
			}
			return ownerItem.Caption;
		}

		public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			this._ownerItemGuid=(attributes["og"]);
			base.Deserialize(reader, attributes, ssid);
			// Item.Style is written only when a style is set, so it is read only when the reader
			// is positioned on that element.
			if (reader.Name.Equals("Item.Style"))
			{
				reader.Read();
				this._style=((DataBoundStyle)XmlAble.Create(reader.ReadXElement(), true));
				reader.Read();
			}
		}

		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			attributes["og"]=(this._ownerItemGuid);
			base.GetAttributes(attributes);
		}

		public override void Serialize(XmlTextWriter writer, string ssid)
		{
			base.Serialize(writer, ssid);
			if (this._style != null)
			{
				writer.WriteStartElement("Item.Style");
				((XmlAble)this.Style).GetXml().WriteTo(writer);
				writer.WriteEndElement();
			}
		}
	}
}
