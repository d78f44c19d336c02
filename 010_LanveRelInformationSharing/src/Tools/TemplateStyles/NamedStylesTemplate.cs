/*
 * Builds a fixed catalogue of grid style templates, one for each built-in style name, and pairs
 * each with a small preview image. The NamedStylesTemplates constructor fills its list by walking
 * the AvailableStyleNames values and constructing a NamedStylesTemplate for every name except
 * Custom, using GetDisplayName for the title. Each NamedStylesTemplate first builds a NamedStyles
 * holding header, body and values styles, then draws a 32x32 thumbnail from those styles, so the
 * thumbnail step depends on the styles already existing. All colours come from switches on the
 * stored style name and the section type, and the thumbnail layout depends on whether the name
 * ends in "Table".
 */
using System;
using Style = LanveRel.GridServices.Style;
using System.Windows.Threading;
using LanveRel.GridServices;
using System.Collections.Generic;
using LanveRel.Repository.Interfaces;
using System.Windows.Forms;
using System.Drawing;
using NamedStylesTemplates = LanveRel.InformationSharing.Tools.TemplateStyles.NamedStylesTemplates;
using NamedStylesTemplate = LanveRel.InformationSharing.Tools.TemplateStyles.NamedStylesTemplate;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Tools.TemplateStyles
{
	// ******************************
	// * Private Support subclasses *
	// ******************************
	#region Private Support subclass --------------------------------
	class NamedStylesTemplate
	{
		#region Private Member Declarations
		/// <summary>
		/// Assigned only by CreateGridTemplate or the Template setter; it stays null when the
		/// widget is not Grid, and CreateThumbnail reads it by section key.
		/// </summary>
		NamedStyles _namedStyles;
		string _templateTitle;
		Image _thumbnail;
		/// <summary>
		/// Fixed at construction; every colour switch and the pivot/table layout choice in this
		/// class read it.
		/// </summary>
		NamedStylesTemplates.AvailableStyleNames _styleName;
		/// <summary>
		/// Holds the same RGB value that GetBackColor returns for BODY and VALUES in every
		/// non-Custom style, and is returned by GetTheme for those styles.
		/// </summary>
		Color ThemeDark = Color.FromArgb(87, 85, 81);
		#endregion

		#region Constructor and destructor
		/// <summary>
		/// The order inside matters: CreateTemplate must run before CreateThumbnail, because the
		/// thumbnail reads the header, body and values styles out of _namedStyles.
		/// </summary>
		internal NamedStylesTemplate(
			string templateTitle, 
			NamedStylesTemplates.AvailableStyleNames styleName,
			NamedStylesTemplates.WidgetName widgetName)
		{
			// The title of the template (displayed in the drop down list)
			_templateTitle = templateTitle;

			// A value of the enumeration for the style
			_styleName = styleName;
			
			// Create the template
			CreateTemplate(widgetName);

			// Create the thumbnail
			CreateThumbnail();
		}

		#endregion

		#region Public member properties
		/// <summary>
		/// Replacing the styles through this setter does not redraw Thumbnail, so the preview keeps
		/// showing the colours from construction.
		/// </summary>
		internal NamedStyles Template
		{
			get { return _namedStyles; }
			set { _namedStyles = value; }
		}

		/// <summary>
		/// The title of the template displayed in the UI
		/// </summary>
		/// <value>The assigned title</value>
		internal string Title
		{
			get { return _templateTitle; }
			set { _templateTitle = value; }
		}

		/// <summary>
		/// Value from the AvailableStyleNames enumeration
		/// </summary>
		internal NamedStylesTemplates.AvailableStyleNames StyleName
		{
			// Has no setter, so the name, and with it the colours and layout, cannot change after
			// construction.
			get { return _styleName; }
		}

		/// <summary>
		/// Representation of the template as a small Image
		/// </summary>
		/// <value>An instance of the Image</value>
		internal Image Thumbnail
		{
			// Holds the 32x32 Bitmap made by CreateThumbnail; the setter swaps the image without
			// touching the styles.
			get { return _thumbnail; }
			set { _thumbnail = value; }
		}		

		#endregion

		#region Private Methods
		/// <summary>
		/// Decides the layout from the enum member's name text, not its number. For example,
		/// DarkRedTable ends with "Table" and gives Table, while DarkRed and Custom give Pivot;
		/// renaming a member changes its layout.
		/// </summary>
		NamedStylesTemplates.AvailableGridStyles GetGridStyle()
		{
			if (_styleName.ToString().EndsWith("Table"))
				return NamedStylesTemplates.AvailableGridStyles.Table;
			return NamedStylesTemplates.AvailableGridStyles.Pivot;
		}

		/// <summary>
		/// Uses two switches, first on the section and then on the style name. A header takes a
		/// per-colour value that the pivot and table variants share. For example, DarkGreen and
		/// DarkGreenTable both give (157,187,97). Custom, or any section not listed, falls back to
		/// White.
		/// </summary>
		Color GetBackColor(NamedStyle.AVAILBLE_STYLE_TYPES styleType)
		{
			switch (styleType)
			{
				case NamedStyle.AVAILBLE_STYLE_TYPES.HEADER:
					switch (_styleName)
					{
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
							return Color.FromArgb(23, 54, 93);
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.FromArgb(157, 187, 97);
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
							return Color.FromArgb(255, 120, 0);
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
							return Color.FromArgb(128, 102, 160);
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
							return Color.FromArgb(192, 80, 77);
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
							return Color.FromArgb(68, 136, 154);
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
							return Color.FromArgb(255, 255, 128);
						default:
							return Color.White;
					}
				// All fourteen named styles share one dark body background. Only Custom reaches
				// the White default.
				case NamedStyle.AVAILBLE_STYLE_TYPES.BODY:
					switch (_styleName)
					{
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.FromArgb(87, 85, 81);
						default:
							return Color.White;
					}
				// The values area uses the same shared dark background as the body, so pivot and
				// table variants differ only in their foreground colours here.
				case NamedStyle.AVAILBLE_STYLE_TYPES.VALUES:
					switch (_styleName)
					{
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.FromArgb(87, 85, 81);
						default:
							return Color.White;
					}
				default:
					return Color.White;
			}
		}

		/// <summary>
		/// Header text is White, except in the Turqoise and Yellow families, where it is Black.
		/// Body text reuses each family's header background colour, except for Blue, which gets
		/// (143,164,190) instead of (23,54,93). Values text is where pivot and table variants
		/// differ.
		/// </summary>
		Color GetForeColor(NamedStyle.AVAILBLE_STYLE_TYPES styleType)
		{
			switch (styleType)
			{
				case NamedStyle.AVAILBLE_STYLE_TYPES.HEADER:
					switch (_styleName)
					{
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.White;
						// These two families have the lightest header backgrounds, so their header
						// text uses Black rather than White.
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
							return Color.Black;
						default:
							return Color.White;
					}
				case NamedStyle.AVAILBLE_STYLE_TYPES.BODY:
					switch (_styleName)
					{
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
							return Color.FromArgb(143, 164, 190);
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.FromArgb(157, 187, 97);
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
							return Color.FromArgb(255, 120, 0);
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
							return Color.FromArgb(128, 102, 160);
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
							return Color.FromArgb(192, 80, 77);
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
							return Color.FromArgb(68, 136, 154);
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
							return Color.FromArgb(255, 255, 128);
						default:
							return Color.White;
					}
				case NamedStyle.AVAILBLE_STYLE_TYPES.VALUES:
					switch (_styleName)
					{
						// Pivot variants draw values text in (216,216,216), while each Table
						// variant reuses its body text colour. For example, DarkBlue gives
						// (216,216,216) and DarkBlueTable gives (143,164,190).
						case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
							return Color.FromArgb(143, 164, 190);
						case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
							return Color.FromArgb(157, 187, 97);
						case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
							return Color.FromArgb(255, 120, 0);
						case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
							return Color.FromArgb(128, 102, 160);
						case NamedStylesTemplates.AvailableStyleNames.DarkRed:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
							return Color.FromArgb(192, 80, 77);
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
							return Color.FromArgb(68, 136, 154);
						case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
							return Color.FromArgb(216, 216, 216);
						case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
							return Color.FromArgb(255, 255, 128);
						default:
							return Color.White;
					}
				default:
					return Color.White;
			}
		}

		/// <summary>
		/// Takes the style name as a parameter rather than reading the field. It returns ThemeDark
		/// for every named style and White for Custom, and the result is passed to the NamedStyles
		/// constructor.
		/// </summary>
		Color GetTheme(NamedStylesTemplates.AvailableStyleNames styleName)
		{
			switch (styleName)
			{
				case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
				case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
				case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
				case NamedStylesTemplates.AvailableStyleNames.DarkRed:
				case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
				case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
				case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
				case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
				case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
					return ThemeDark;
				default:
					return Color.White;
			}
		}

		/// <summary>
		/// A small Image is created that shows the heading color and the 
		/// body color of the chosen style.
		/// 
		/// This thumbnail created once and displayed in the drop down 
		/// as a representation of the style
		/// </summary>
		void CreateThumbnail()
		{
			// Create an Image and Graphic objects
			_thumbnail = new Bitmap(32,32);

			// Draw the representation of the template onto thise Image
			using (Graphics g = Graphics.FromImage(_thumbnail))
			{
				// Brushes to create a representation of the template
				SolidBrush headerBrush = CBrushes.GetSolidBrush
					(_namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.BackColor);
				// Each brush and pen is fetched through the indexer with the same section keys
				// that CreateGridTemplate used in its Add calls.
				SolidBrush bodyBrush = CBrushes.GetSolidBrush
					(_namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.BackColor);
				SolidBrush valueBrush = CBrushes.GetSolidBrush
					(_namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.BackColor);
				// Text (line) colors
				Pen headerText = CPens.GetPen(1, _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.ForeColor);
				Pen bodyText = CPens.GetPen(1, _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.ForeColor);
				Pen valueText = CPens.GetPen(1, _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.ForeColor);


				// Every name that does not end in "Table" counts as Pivot, so exactly one of the
				// two branches always draws.
				if (GetGridStyle() == NamedStylesTemplates.AvailableGridStyles.Pivot)
				{
					// A default pivot representation
					Rectangle headerRect = new Rectangle(0, 0, 32, 12);
					// The header covers y 0 to 11 and leaves row 12 unpainted as a separator. Body
					// (x 0 to 11) and values (x 13 to 31) sit below it, split by column 12, and
					// each is 19 pixels tall, reaching the bottom edge at y 31.
					Rectangle bodyRect = new Rectangle(0, 13, 12, 19);
					Rectangle valuesRect = new Rectangle(13, 13, 19, 19);

					// Draw the template
					g.FillRectangle(headerBrush, headerRect);
					g.FillRectangle(bodyBrush, bodyRect);
					g.FillRectangle(valueBrush, valuesRect);

					// Simulated line for headings
					g.DrawLine(headerText, 6, 6, 26, 6);

					// Line simulating body text
					g.DrawLine(bodyText, 3, 19, 9, 19);
					// The two strokes at y 19 and y 25 fall inside the body area's range of y 13
					// to 31.
					g.DrawLine(bodyText, 3, 25, 9, 25);

					// Line simulating values
					g.DrawLine(valueText, 16, 19, 28, 19);
					// The values strokes run from x 16 to 28, which keeps them inside the values
					// area spanning x 13 to 31.
					g.DrawLine(valueText, 16, 25, 28, 25);
					// Done
				}
				else if (GetGridStyle() == NamedStylesTemplates.AvailableGridStyles.Table)
				{
					// A table layout (column headings)
					Rectangle headerRect = new Rectangle(0, 0, 32, 12);
					// The three columns are 10 pixels wide, starting at x 0, 11 and 22, with
					// unpainted gaps at x 10 and x 21; the last one ends exactly at x 31.
					Rectangle column1 = new Rectangle(0, 13, 10, 19);
					Rectangle column2 = new Rectangle(11, 13, 10, 19);
					Rectangle column3 = new Rectangle(22, 13, 10, 19);

					// Draw the template
					g.FillRectangle(headerBrush, headerRect);
					g.FillRectangle(bodyBrush, column1);
					g.FillRectangle(bodyBrush, column2);
					g.FillRectangle(bodyBrush, column3);

					// Simulated line for headings
					g.DrawLine(headerText, 6, 6, 26, 6);

					// Line simulating body text
					g.DrawLine(bodyText, 4, 19, 6, 19);
					// Each column gets a 3-pixel stroke inset by 4 pixels from its left edge: x 4
					// to 6 in column 1, x 14 to 16 in column 2 and x 25 to 27 in column 3.
					g.DrawLine(bodyText, 14, 19, 16, 19);
					g.DrawLine(bodyText, 25, 19, 27, 19);
					g.DrawLine(bodyText, 4, 25, 6, 25);
					g.DrawLine(bodyText, 14, 25, 16, 25);
					g.DrawLine(bodyText, 25, 25, 27, 25);
					// Done
				}
			}
			// Done :)
		}

		/// <summary>
		/// Pairs the foreground and background that the two lookup methods choose for the given
		/// section, with both taken from the same _styleName.
		/// </summary>
		Style CreateNewStyle(NamedStyle.AVAILBLE_STYLE_TYPES styleType)
		{
			return new Style
			{
				ForeColor = GetForeColor(styleType),
				BackColor = GetBackColor(styleType),
			};
		}

		/// <summary>
		/// Replaces any previous _namedStyles with a new one whose background comes from GetTheme.
		/// It then adds the three section styles under their section keys, which are the keys
		/// CreateThumbnail later reads.
		/// </summary>
		void CreateGridTemplate()
		{
			// The background color of the control
			_namedStyles = new NamedStyles(GetTheme(_styleName));

			// Create each style
			Style headerStyle = CreateNewStyle(NamedStyle.AVAILBLE_STYLE_TYPES.HEADER);
			Style bodyStyle = CreateNewStyle(NamedStyle.AVAILBLE_STYLE_TYPES.BODY);
			Style valuesStyle = CreateNewStyle(NamedStyle.AVAILBLE_STYLE_TYPES.VALUES);

			// Add to the list
			_namedStyles.Add(headerStyle, NamedStyle.AVAILBLE_STYLE_TYPES.HEADER);
			_namedStyles.Add(bodyStyle, NamedStyle.AVAILBLE_STYLE_TYPES.BODY);
			_namedStyles.Add(valuesStyle, NamedStyle.AVAILBLE_STYLE_TYPES.VALUES);
		}

		/// <summary>
		/// Creates the template for the given widget (only grids are supported)
		/// </summary>
		void CreateTemplate(NamedStylesTemplates.WidgetName widgetName)
		{
			// Only Grid builds anything. Any other widget value leaves _namedStyles unassigned.
			switch (widgetName)
			{
				case NamedStylesTemplates.WidgetName.Grid:
					CreateGridTemplate();
					break;
				default:
					break;
			}
		}
		#endregion
	}
	#endregion

    // ****************
    // * Main Class *
    // ****************
    class NamedStylesTemplates
    {
		#region Public Enumerations
		/// <summary>
		/// Enumeration to assign each style to a value
		/// </summary>
		internal enum AvailableStyleNames
		{
			/// <summary>
			/// Values 0 to 6 are the pivot variants, and values 7 to 13 are the matching table
			/// variants whose names end in "Table", a suffix GetGridStyle relies on.
			/// </summary>
			DarkBlue = 0,
			DarkTurqoise = 1,
			DarkPurple = 2,
			DarkRed = 3,
			DarkOrange = 4,
			DarkYellow = 5,
			DarkGreen = 6,
			DarkBlueTable = 7,
			DarkTurqoiseTable = 8,
			DarkPurpleTable = 9,
			DarkRedTable = 10,
			DarkOrangeTable = 11,
			DarkYellowTable = 12,
			DarkGreenTable = 13,
			/// <summary>
			/// GenerateGridTemplates skips this value. It falls to the White defaults in every
			/// colour switch and to "Custom" in GetDisplayName.
			/// </summary>
			Custom = 14,
		}

        /// <summary>
        /// Specific enumeration to describe available widget types
        /// to support
        /// </summary>
		internal enum WidgetName
		{
			/// <summary>
			/// This is the only widget value, so Grid is the only case in which either constructor
			/// builds templates.
			/// </summary>
			Grid = 0,
		}

		internal enum AvailableGridStyles
		{
			/// <summary>
			/// Pivot is the fallback layout for any style name without the "Table" suffix.
			/// </summary>
			Pivot = 0,
			Table = 1,
		}
		#endregion

		#region Private Member Declarations
		/// <summary>
		/// Filled once by the constructor. It holds one entry for each non-Custom style name when
		/// the widget is Grid.
		/// </summary>
		List<NamedStylesTemplate> _templates;
		#endregion

		#region Constructors and destructors

		/// <summary>
		/// The list is created before the switch, so Templates is an empty list rather than null
		/// for a widget that has no templates.
		/// </summary>
		internal NamedStylesTemplates(WidgetName widgetName)
		{
			// Create the list for the templates
			_templates = new List<NamedStylesTemplate>();
			switch (widgetName)
			{
				case WidgetName.Grid:
					GenerateGridTemplates();
					break;
				default:
					break;
			}
		}
		#endregion

		#region Public Member Properties
		/// <summary>
		/// List of the available style templates
		/// </summary>
		/// <value>The templates</value>
		internal List<NamedStylesTemplate> Templates
		{
			get { return _templates; }
			// The setter replaces the whole list, and no other code in this class refills it.
			set { _templates = value; }
		}

		#endregion

		#region Internal Methods
		/// <summary>
		/// Maps each named style to its title, which is stored as the template's Title. Custom, or
		/// any value without a case, returns "Custom".
		/// </summary>
		internal string GetDisplayName(NamedStylesTemplates.AvailableStyleNames styleName)
		{
			switch (styleName)
			{
				case NamedStylesTemplates.AvailableStyleNames.DarkBlue:
					return "Dark Blue Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkBlueTable:
					return "Dark Blue Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkGreen:
					return "Dark Green Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkGreenTable:
					return "Dark Green Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkOrange:
					return "Dark Orange Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkOrangeTable:
					return "Dark Orange Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkPurple:
					return "Dark Purple Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkPurpleTable:
					return "Dark Purple Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkRed:
					return "Dark Red Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkRedTable:
					return "Dark Red Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkTurqoise:
					return "Dark Turqoise Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkTurqoiseTable:
					return "Dark Turqoise Table";
				case NamedStylesTemplates.AvailableStyleNames.DarkYellow:
					return "Dark Yellow Pivot";
				case NamedStylesTemplates.AvailableStyleNames.DarkYellowTable:
					return "Dark Yellow Table";
				default:
					return "Custom";
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Creates a list of all the generally available templates that
		/// can be applied to all grids
		/// </summary>
		void GenerateGridTemplates()
		{
			// To ensure all styles come from the internally defined templates
			// hard code the style templates here (skipping the custom template)
			Array allStyleNames = Enum.GetValues(typeof(NamedStylesTemplates.AvailableStyleNames));
			foreach (NamedStylesTemplates.AvailableStyleNames styleName in allStyleNames)
			{
				// This comparison keeps Custom out, which leaves fourteen templates in the list.
				if (styleName != NamedStylesTemplates.AvailableStyleNames.Custom)
				{
					// Each construction also builds the styles and draws the thumbnail, so all
					// previews are created up front inside the NamedStylesTemplates constructor.
					_templates.Add(new NamedStylesTemplate(
						GetDisplayName(styleName), 
						styleName,
						NamedStylesTemplates.WidgetName.Grid));
				}
			}
		}
		#endregion
    }
}
