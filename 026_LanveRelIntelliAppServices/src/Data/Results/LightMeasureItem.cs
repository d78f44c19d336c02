/*
 * Holds one measure value as a nullable double, together with the measure's caption and display
 * style, in a lightweight form. The style is stored both as an object and as XML text, and Style
 * rebuilds the object lazily from StyleXml when only the text survives. MaskedValue formats the
 * value for display. The comparison and equality members work on Value alone: a missing value
 * equals another missing value and sorts first.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;

using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSourceManager.DataFormatting;

using Prism.Libraries.QuestionComposition.Serialization;

namespace LanveRel.IntelliAppServices.Data.Results
{
	[Serializable]
	public class LightMeasureItem
	{
		[NonSerialized]
		private string _measureCaption;

		[NonSerialized]
		private double? _value;

		[NonSerialized]
		private string _maskedValue;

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

		public bool HasValue
		{
			get
			{
				return this._value.HasValue;
			}
		}

		public double? Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value=(value);
				this._maskedValue=(null);
			}
		}

		/// <summary>
		/// A missing value gives an empty string. Otherwise a numeric mask from the style wins, and
		/// the fallback is the "n" format in the current culture; for example, 1234.5 becomes
		/// "1,234.50" under en-US.
		/// </summary>
		public string MaskedValue
		{
			get
			{
				if (!this._value.HasValue)
				{
					return string.Empty;
				}
				if (this.Style != null && this.Style.TryGetValue<Mask>(StyleProperties.NumericMaskProperty, out Mask mask))
				{
					return mask.ApplyOn(this._value.Value);
				}
				return this._value.Value.ToString("n");
			}
		}

		public string MeasureCaption
		{
			get
			{
				return this._measureCaption;
			}
			set
			{
				this._measureCaption=(value);
			}
		}

		public LightMeasureItem()
		{
		}

		public LightMeasureItem(double? value, string measureCaption, DataBoundStyle style)
		{
			this._value=(value);
			this._measureCaption=(measureCaption);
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
		/// A missing value sorts before any present value, so null against 3.0 gives -1, and two
		/// missing values compare as 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			LightMeasureItem other = (LightMeasureItem)obj;
			bool isNull = !this.Value.HasValue;
			bool otherIsNull = !other.Value.HasValue;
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
			LightMeasureItem lightMeasureItem = obj as LightMeasureItem;
			if (lightMeasureItem != null)
			{
				double? value = lightMeasureItem.Value;
				if (!value.HasValue && !this.Value.HasValue || value.HasValue && this.Value.HasValue && value.Equals(this.Value))
				{
					return true;
				}
			}
			return false;
		}

		public override int GetHashCode()
		{
			if (!this.Value.HasValue)
			{
				return 0;
			}
			// A present value hashes like the double itself, and a missing one hashes to 0, so
			// items that Equals treats as equal share a hash.
			return this.Value.GetHashCode();
		}

		public override string ToString()
		{
			if (!this.Value.HasValue)
			{
				return null;
			}
			return this.Value.ToString();
		}
	}
}
