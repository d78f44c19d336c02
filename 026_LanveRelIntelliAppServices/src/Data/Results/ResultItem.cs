/*
 * Base for a single value within a result. The value is held as an untyped ResultObject that is an
 * assignable, a double, a string or nothing. Caption and Style are recomputed by the subclass on
 * each access. Serialization uses ItemDataType as a type tag: GetAttributes writes the tag and,
 * for strings and doubles, the value as an attribute, while Serialize writes an assignable as an
 * Item.ResultObject child element. Deserialize reads the tag first and restores the value from the
 * matching place.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools;

using Prism.Runtime.Common.Serialization;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data.Results
{
	public abstract class ResultItem : BindableObject, Iobject
	{
		internal ResultItem(WidgetData host) : base((BindableObject)host)
		{
			Host=(host);
		}

		internal ResultItem(WidgetData host, object resultObject) : this(host)
		{
			ResultObject=(resultObject);
		}

		public WidgetData Host
		{
			get;
			private set;
		}

		public string Caption
		{
			get
			{
				return this.EvaluateCaption();
			}
		}

		public DataBoundStyle Style
		{
			get
			{
				return this.EvaluateStyle();
			}
		}

		public bool IsAssignableItem
		{
			get
			{
				return this.ResultObject is IAssignable;
			}
		}

		public object ResultObject
		{
			get;
			internal set;
		}

		/// <summary>
		/// A nullable double that has a value is boxed as a plain double, so a measure value of 3.5
		/// is tagged Double and a null one is tagged Null. Values of any other type also fall to
		/// Null, and their value is not stored.
		/// </summary>
		public ResultItemType ItemDataType
		{
			get
			{
				if (this.IsAssignableItem)
				{
					return ResultItemType.Assignable;
				}
				if (this.ResultObject is double)
				{
					return ResultItemType.Double;
				}
				if (this.ResultObject is string)
				{
					return ResultItemType.String;
				}
				return ResultItemType.Null;
			}
		}

		public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			switch ((ResultItemType)IobjectTools.GetIntValue(attributes["ItemDataType"]))
			{
				case ResultItemType.String:
				{
					this.ResultObject=(attributes["Value"]);
					break;
				}
				case ResultItemType.Assignable:
				{
					this.ResultObject=(AssignableTools.ReadAssignable(reader, "Item.ResultObject", this.Host.DatasourceId, ssid, true));
					break;
				}
				case ResultItemType.Double:
				{
					this.ResultObject=(IobjectTools.GetDoubleValue(attributes["Value"]));
					break;
				}
				// A Null or unknown tag leaves ResultObject as it was.
				default:
				{
					break;
				}
			}
		}

		public virtual void GetAttributes(Dictionary<string, string> attributes)
		{
			attributes["ItemDataType"]=(IobjectTools.GetStringValue((int)this.ItemDataType));
			switch (this.ItemDataType)
			{
				case ResultItemType.String:
				{
					attributes["Value"]=((string)this.ResultObject);
					break;
				}
				case ResultItemType.Double:
				{
					attributes["Value"]=(IobjectTools.GetStringValue((double)this.ResultObject));
					break;
				}
				default:
				{
					break;
				}
			}
		}

		public virtual void Serialize(XmlTextWriter writer, string ssid)
		{
			// Only assignables need child content; string and double values already went into
			// attributes in GetAttributes.
			if (this.IsAssignableItem)
			{
				AssignableTools.WriteAssignable(writer, "Item.ResultObject", (IAssignable)this.ResultObject, ssid, true);
			}
		}

		protected abstract DataBoundStyle EvaluateStyle();

		protected abstract string EvaluateCaption();
	}
}
