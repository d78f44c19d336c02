/*
 * Holds one double as a panel's selection, kept inside a MinValue to MaxValue range that starts at
 * -1e9 to 1e9. Writes through Number clamp the value and raise a UI selection change and then a
 * Number property change. The selection core overrides write the field directly, setting it from
 * an IntelliValue or to DefaultAll, DefaultNothing or DefaultReset, and return whether it changed.
 * Selection wraps the number in a Double IntelliValue for the host environment, and state
 * round-trips through attribute dictionaries. The panel offers no assignables and does no query
 * processing.
 */
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace LanveRel.IntelliAppServices.Data.Panels
{
	public class NumericSelectionPanel : SelectionPanelBase
	{
		/// <summary>
		/// Targets of SelectAllCore, SelectNothingCore and ClearSelectionCore; zero until set or
		/// deserialized.
		/// </summary>
		private double _defaultAllValue;
		
		private double _defaultResetValue;
		
		private double _defaultNothingValue;

		//--------------------------------------------------------------------
		private double _number;
		//--------------------------------------------------------------------
		private string _numberTransformation = string.Empty;
		//--------------------------------------------------------------------
		private double _minValue = -1e9;
		//--------------------------------------------------------------------
		private double _maxValue = 1e9;
		//--------------------------------------------------------------------

		public NumericSelectionPanel()
		{
			// The host constructor chains here, so ValueType is set before Host is assigned.
			ValueType = IntelliValueType.Double;
		}

		//--------------------------------------------------------------------
		public NumericSelectionPanel(WidgetData host) : this()
		{
			Host = host;
		}

		//--------------------------------------------------------------------
		public string NumberTransformation
		{
			get
			{
				return _numberTransformation;
			}
			set
			{
				if (value == null)
					value = string.Empty;

				if (value == _numberTransformation)
					return;

				_numberTransformation = value;
				// A change raises a UI selection change but no property change for
				// NumberTransformation.
				RaiseSelectionChange(SelectionChangedSources.ui);
			}
		}

		//--------------------------------------------------------------------
		[XmlAttribute]
		public double MinValue
		{
			get
			{
				return _minValue;
			}
			set
			{
				if (value == _minValue)
					return;

				// Max is moved to min + 1 only when strictly below, so equal bounds are allowed.
				// With min 0, max 10 and Number 5, setting MinValue to 20 gives max 21, and the
				// Number setter clamps 5 to 20 and raises its events; MinValue itself raises
				// nothing.
				_minValue = value;
				//make sure maxValue still corresponds to acceptable values
				if (_maxValue < _minValue)
					_maxValue = _minValue + 1;

				//make sure number still corresponds to acceptable values
				if (Number < _minValue)
					Number = _minValue;
			}
		}

		//--------------------------------------------------------------------
		[XmlAttribute]
		public double MaxValue
		{
			get
			{
				return _maxValue;
			}
			set
			{
				if (value == _maxValue)
					return;

				// Mirrors MinValue: with min 0, setting MaxValue to -5 moves min to -6, and a
				// Number above -5 is clamped down to -5 through the Number setter.
				_maxValue = value;
				//make sure minValue still corresponds to acceptable values
				if (_minValue > _maxValue)
					_minValue = _maxValue-1;

				//make sure number still corresponds to acceptable values
				if (Number > _maxValue)
					Number = _maxValue;
			}
		}

		//--------------------------------------------------------------------
		[XmlAttribute]
		public double Number
		{
			get
			{
				return _number;
			}
			set
			{
				//make sure number falls between acceptable boundaries
				value = Math.Min(_maxValue, Math.Max(_minValue, value));
				// Clamping comes before the equality check, so in a range of 0 to 100 setting 150
				// and then 100 stores 100 once and the second set raises nothing.
				if (value == _number)
					return;

				_number = value;
				RaiseSelectionChange(SelectionChangedSources.ui);
				RaisePropertyChanged("Number");
			}
		}

		//------------------------------------------------------------------------
		[XmlAttribute]
		public double DefaultReset
		{
			get
			{
				return _defaultResetValue;
			}
			set
			{
				// Stored through the base helper, with the property name it passes along.
				UpdateOnChangeAndRaise(ref _defaultResetValue, value, "DefaultReset");
			}
		}

		//------------------------------------------------------------------------
		[XmlAttribute]
		public double DefaultAll
		{
			get 
            {
				return _defaultAllValue;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _defaultAllValue, value, "DefaultAll");
			}
		}

		//------------------------------------------------------------------------
		[XmlAttribute]
		public double DefaultNothing
		{
			get 
            {
				return _defaultNothingValue;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _defaultNothingValue, value, "DefaultNothing");
			}
		}

		//--------------------------------------------------------------------
		public void FromString(string s, IFormatProvider formatProvider)
		{
			if (s == null)
				s = string.Empty;
			// A null provider falls back to the Prism default culture; NumberStyles.Any also
			// accepts signs, separators, currency symbols and exponents.
			if (formatProvider == null)
				formatProvider = Culture.PrismDefaultCulture;
			double tempNumber;
			// A failed parse leaves Number unchanged without error; a parsed value goes through
			// the Number setter, so it is clamped.
			if (double.TryParse(s, NumberStyles.Any, formatProvider, out tempNumber))
				Number = tempNumber;
		}


		//--------------------------------------------------------------------
		public override IntelliValue Selection
		{
            get 
            {
				double i = _number;
                // A new IntelliValue is built on each read, from the current field and the host's
                // environment and DID.
                return new IntelliValue(Host.Host.GetEnvironment(), IntelliValueType.Double, i, Host.Host.DID);
            }
        }

		//--------------------------------------------------------------------
		protected override bool SetSelectionCore(IntelliValue value)
		{
            // Unlike the Number setter, this does no clamping, so an out-of-range value is stored
            // as is, and only the Number property change is raised.
            double i = value.ValueAsDouble;
            if (_number == i)
                return false;

            _number = i;
            RaisePropertyChanged("Number");
            return true;
		}

		//--------------------------------------------------------------------
		protected override bool SelectAllCore()
		{
			// The default values also bypass clamping, so a default outside MinValue and MaxValue
			// is stored as is.
			if (_number == DefaultAll)
				return false;

			_number = DefaultAll;
			RaisePropertyChanged("Number");
			return true;
		}

		//--------------------------------------------------------------------
		protected override bool SelectNothingCore()
		{
			if (_number == DefaultNothing)
				return false;

			_number = DefaultNothing;
			RaisePropertyChanged("Number");
			return true;
		}

		//------------------------------------------------------------------------
		protected override bool ClearSelectionCore()
		{
			if (_number == DefaultReset)
				return false;

			_number = DefaultReset;
			RaisePropertyChanged("Number");
			return true;
		}

		//--------------------------------------------------------------------
		public override void CopyAssignables(IAssignableCollection collection)
		{
		}

		//--------------------------------------------------------------------
		public override IAssignableEnumerator GetAssignables()
		{
            // Returns a new empty collection; together with the empty CopyAssignables, the panel
            // contributes no assignables.
            return new AssignableCollection();
		}

		//--------------------------------------------------------------------
		protected override void HandlePreQueryProcessCore()
		{            
		}

		//--------------------------------------------------------------------
		protected override bool HandlePostQueryProcessCore(IResult result)
		{
			// No result handling happens after a query, and the pre-query hook does nothing.
			return false;
		}

		//------------------------------------------------------------------------
		public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			base.Deserialize(reader, attributes, ssid);
			// "value" is required, since the indexer throws when it is missing; the other keys are
			// optional and, when absent, leave the current fields. Fields are written directly, so
			// no clamping, no min/max adjustment and no events happen here.
			_number = attributes["value"].GetDoubleValue();

			if (attributes.ContainsKey("numberTransformation"))
				_numberTransformation = attributes["numberTransformation"];
			if (attributes.ContainsKey("minValue"))
				_minValue = attributes["minValue"].GetDoubleValue();
			if (attributes.ContainsKey("maxValue"))
				_maxValue = attributes["maxValue"].GetDoubleValue();
			if (attributes.ContainsKey("defaultResetValue"))
				_defaultResetValue = attributes["defaultResetValue"].GetDoubleValue();
			if (attributes.ContainsKey("defaultNothingValue"))
				_defaultNothingValue = attributes["defaultNothingValue"].GetDoubleValue();
			if (attributes.ContainsKey("defaultAllValue"))
				_defaultAllValue = attributes["defaultAllValue"].GetDoubleValue();
		}
		//------------------------------------------------------------------------
		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);
			// Indexer assignment overwrites any same key the base wrote instead of throwing. All
			// seven keys are written every time, under the names Deserialize reads.
			attributes["value"] = _number.GetStringValue();
			attributes["numberTransformation"] = _numberTransformation;
			attributes["minValue"] = _minValue.GetStringValue() ;
			attributes["maxValue"] = _maxValue.GetStringValue() ;
			attributes["defaultResetValue"] = _defaultResetValue.GetStringValue() ;
			attributes["defaultNothingValue"] = _defaultNothingValue.GetStringValue() ;
			attributes["defaultAllValue"] = _defaultAllValue.GetStringValue() ;
		}

		public override void Serialize(XmlTextWriter writer, string ssid)
		{
			// Adds nothing to the base serialization.
			base.Serialize(writer, ssid);
		}
	}
}
