/*
 * Persisted settings holding the default colors and two numeric values for data formatting. A
 * single cached instance is obtained lazily through SettingsBase.Get, and every property setter
 * raises a change and then saves.
 */
using Prism.Runtime.Base;
using System.Windows.Media;
using System.Xml.Serialization;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class Settings__Data__DataFormatting : SettingsBase
	{
		/// <summary>
		/// MinValueColor and MaxValueColor are the gradient endpoints used by
		/// GetDefaultContinuousColorFormat.
		/// </summary>
		private Color _minValueColor;
		private Color _maxValueColor;

		/// <summary>
		/// Backing fields; inside this class each is read and written only through its property.
		/// </summary>
		private double _startPointValue;
		private double _endPointValue;
		private Color _firstConditionBackColor;
		private Color _secondConditionBackColor;
		private Color _thirdConditionBackColor;
		private Color _fourthConditionBackColor;
		private Color _fifthConditionBackColor;

		/// <summary>
		/// Cache for Instance; it is filled on first read and reused afterwards.
		/// </summary>
		private static Settings__Data__DataFormatting _instance;

		public static Settings__Data__DataFormatting Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Get<Settings__Data__DataFormatting>();
				}

				return _instance;
			}
		}

		/// <summary>
		/// The default is written as a hex color string, while the property type is Color.
		/// </summary>
		[DefaultValue("#7DDAF0")]
		[XmlAttribute]
		public Color MinValueColor
		{
			get
			{
				return _minValueColor;
			}
			set
			{
				// Save is called after every assignment, even when UpdateOnChangeAndRaise finds no
				// change.
				UpdateOnChangeAndRaise(ref _minValueColor, value);
				Save();
			}
		}

		[XmlAttribute]
		[DefaultValue("#34AAC5")]
		public Color MaxValueColor
		{
			get
			{
				return _maxValueColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _maxValueColor, value);
				Save();
			}
		}

		[DefaultValue(8d)]
		[XmlAttribute]
		public double StartPointValue
		{
			get
			{
				return _startPointValue;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _startPointValue, value);
				Save();
			}
		}

		[DefaultValue(32d)]
		[XmlAttribute]
		public double EndPointValue
		{
			get
			{
				return _endPointValue;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _endPointValue, value);
				Save();
			}
		}

		/// <summary>
		/// FirstConditionBackColor and FifthConditionBackColor are the colors
		/// DataFormattingDefaults gives its two default measure conditions.
		/// </summary>
		[DefaultValue("#CAF440")]
		[XmlAttribute]
		public Color FirstConditionBackColor
		{
			get
			{
				return _firstConditionBackColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _firstConditionBackColor, value);
				Save();
			}
		}

		[XmlAttribute]
		[DefaultValue("#FF8A43")]
		public Color SecondConditionBackColor
		{
			get
			{
				return _secondConditionBackColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _secondConditionBackColor, value);
				Save();
			}
		}

		[DefaultValue("#FFFD43")]
		[XmlAttribute]
		public Color ThirdConditionBackColor
		{
			get
			{
				return _thirdConditionBackColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _thirdConditionBackColor, value);
				Save();
			}
		}

		[DefaultValue("#39BDD9")]
		[XmlAttribute]
		public Color FourthConditionBackColor
		{
			get
			{
				return _fourthConditionBackColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _fourthConditionBackColor, value);
				Save();
			}
		}

		[XmlAttribute]
		[DefaultValue("#FF8A43")]
		public Color FifthConditionBackColor
		{
			get
			{
				return _fifthConditionBackColor;
			}
			set
			{
				UpdateOnChangeAndRaise(ref _fifthConditionBackColor, value);
				Save();
			}
		}
	}
}
