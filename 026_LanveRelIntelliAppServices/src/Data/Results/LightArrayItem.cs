/*
 * Holds one value of an array-style result in a lightweight form, together with its display style.
 * The style is kept both as an object and as XML text. SetStyle fills both, and Style rebuilds the
 * object from StyleXml on first access when only the text is present, because the object field is
 * excluded from serialization. Caption formats the value through a mask from the style, and
 * ValueAsDataItem gives a string key for the value. CompareTo, Equals and GetHashCode work on
 * Value alone.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Serialization;

using Prism.Libraries.QuestionComposition.Serialization;


namespace LanveRel.IntelliAppServices.Data.Results
{
	[Serializable]
	public class LightArrayItem
	{
		[NonSerialized]
		private bool? _isSetItem;

		[NonSerialized]
		private object _value;

		[NonSerialized]
		private DataBoundStyle _style;

		public string StyleXml
		{
			get;
			set;
		}

		public DataBoundStyle Style
		{
			get
			{
				if (this._style == null && !string.IsNullOrEmpty(this.StyleXml))
				{
					using (StringReader stringReader = new StringReader(this.StyleXml))
					{
						this._style=((DataBoundStyle)XmlAble.Create(XElement.Load(stringReader), false));
					}
				}
				return this._style;
			}
		}

		public string ValueAsDataItem
		{
			get
			{
				if (this._isSetItem.HasValue && this._isSetItem.Value)
				{
					return "@@ALL@@";
				}
				if (this._value == null)
				{
					return null;
				}
				if (this._value is DateTime)
				{
					return ((DateTime)this._value).Ticks.ToString();
				}
				return this._value.ToString();
			}
		}

		public bool? IsSetItem
		{
			get
			{
				return this._isSetItem;
			}
			set
			{
				this._isSetItem=(value);
			}
		}

		public string Caption
		{
			get
			{
				// Uses whichever of the numeric or date-time masks the style holds. Without a mask
				// the raw value's ToString is used, and a null value gives an empty string.
				if (this.Style != null && this.Style.TryGetValue<Mask>(out Mask mask, new StyleProperty[] { StyleProperties.NumericMaskProperty, StyleProperties.DateTimeMaskProperty }))
				{
					return mask.ApplyOn(this.Value);
				}
				if (this._value == null)
				{
					return string.Empty;
				}
				return this._value.ToString();
			}
		}

		public object Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value=(value);
			}
		}

		public LightArrayItem()
		{
		}

		public LightArrayItem(object value, DataBoundStyle style, bool? isSetItem)
		{
			this._value=(value);
			this._isSetItem=(isSetItem);
			this.SetStyle(style);
		}

		internal void SetStyle(DataBoundStyle style)
		{
			this._style=(style);
			if (style == null)
			{
				this.StyleXml=(null);
				return;
			}
			this.StyleXml=(style.GetXml().ToString());
		}

		/// <summary>
		/// Null and DBNull sort before every other value and compare equal to each other. For
		/// example, null against 5 gives -1, and 5 against null gives 1. Other pairs go to
		/// Comparer.Default, which needs the two values to be comparable with each other.
		/// </summary>
		public int CompareTo(object obj)
		{
			LightArrayItem other = (LightArrayItem)obj;
			bool isNull = this.Value == null || this.Value == DBNull.Value;
			bool otherIsNull = other.Value == null || other.Value == DBNull.Value;
			if (isNull)
			{
				if (otherIsNull)
				{
					return 0;
				}
			}
			if (isNull)
			{
				return -1;
			}
			if (otherIsNull)
			{
				return 1;
			}
			return Comparer.Default.Compare(this.Value, other.Value);
		}

		public override bool Equals(object obj)
		{
			LightArrayItem other = obj as LightArrayItem;
			if (other != null && (other.Value == null && this.Value == null || other.Value != null && this.Value != null && other.Value.Equals(this.Value)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A null value hashes to 0, which matches Equals, where two null values count as equal.
		/// </summary>
		public override int GetHashCode()
		{
			if (this.Value == null)
			{
				return 0;
			}
			return this.Value.GetHashCode();
		}

		public override string ToString()
		{
			if (this.Value == null)
			{
				return null;
			}
			return this.Value.ToString();
		}
	}
}
