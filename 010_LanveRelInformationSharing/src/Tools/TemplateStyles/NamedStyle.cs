/*
 * Pairs a grid Style with one of four fixed style roles and maps each role to a fixed display
 * title. NamedStyles uses that title to sort its entries, and Clone copies the Style while keeping
 * the same role.
 */
using LanveRel.GridServices;

namespace LanveRel.InformationSharing.Tools.TemplateStyles
{
	public class NamedStyle
	{
		#region Inner Types

		/// <summary>
		/// Explicit numbering: NONE is 0, HEADER 1, BODY 2 and VALUES 3.
		/// </summary>
		public enum AVAILBLE_STYLE_TYPES
		{
			NONE = 0,
			HEADER,
			BODY,
			VALUES,			
		}				

		#endregion

		#region Members

		private Style _style;
		private AVAILBLE_STYLE_TYPES _styleType;

		#endregion

		#region Constructors

		public NamedStyle( Style style, AVAILBLE_STYLE_TYPES styleType )
		{
			_style = style;		
			_styleType = styleType;
		}

		#endregion

		#region Public Members

		public Style Style
		{
			get{ return _style;}
			set{ _style = value; }
		}

		public AVAILBLE_STYLE_TYPES StyleType
		{
			get { return _styleType; }
			set{ _styleType = value; }
		}

		/// <summary>
		/// Worked out on every read from the current StyleType, so changing StyleType changes Title
		/// as well.
		/// </summary>
		public string Title
		{
			get { return GetDisplayedTitle(_styleType);}
		}

		public NamedStyle Clone()
		{
			// The Style is cloned through its own Clone method and cast back; the role value is
			// copied as it is.
			return new NamedStyle( (Style)_style.Clone(), _styleType );
		}
		#endregion

		#region Predefined Display Titles
		public const string DISPLAY_TITLE_HEADER = "Header Appearance Style";
		public const string DISPLAY_TITLE_BODY = "Body Appearance Style";
		public const string DISPLAY_TITLE_VALUES = "Values Appearance Style";

		public const string DISPLAY_TITLE_NONE = "No style available";

		#endregion

		#region Helping Methods

		/// <summary>
		/// NONE, and any value outside the three named cases (for example a cast integer such as
		/// 7), falls to the default and gives DISPLAY_TITLE_NONE.
		/// </summary>
		public static string GetDisplayedTitle( AVAILBLE_STYLE_TYPES styleType )
		{
			switch( styleType )
			{
				case AVAILBLE_STYLE_TYPES.HEADER:
					return DISPLAY_TITLE_HEADER;
				case AVAILBLE_STYLE_TYPES.BODY:
					return DISPLAY_TITLE_BODY;
				case AVAILBLE_STYLE_TYPES.VALUES:
					return DISPLAY_TITLE_VALUES;
				default:
					return DISPLAY_TITLE_NONE;
			}
		}

		#endregion
	}

}
