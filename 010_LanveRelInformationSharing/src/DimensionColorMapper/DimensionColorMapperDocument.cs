/*
 * Maps dimensions to ColorScheme values, each a set of colors plus pens and a brush built from
 * them, and holds the predefined schemes. The document keeps a string-keyed Hashtable seeded with
 * four fixed keys. AddColor inserts or replaces entries, and both GetColor overloads resolve a
 * key, then fall back to the empty or default scheme. The dimension overload picks the measure or
 * time key by dimension type and otherwise builds a key from the data source tag and the
 * dimension's unique name. GetInstance fetches the registered document from the running
 * application, and Colors exposes the table.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.DimensionColorMapper
{
	/// <summary>
	/// Summary description for DimensionColorMapperDocument.
	/// </summary>
    [AttachCommand("LanveRel.InformationSharing.DimensionColorMapper.RefershColorsCommand")]
    [ApplicationDocumentInit("DimensionColorMapper", DimensionColorMapperDocument.cDocumentId)]
    public class DimensionColorMapperDocument : ApplicationDocument
	{
        /// <summary>
        /// Id under which the document is registered and looked up by GetInstance.
        /// </summary>
        internal const string cDocumentId = "DimensionColorMapper.DimensionColorMapperDocument";
        internal const string cConfigurationFile = "ColorMapper.cfg";
        // Color keys
        internal const string cMeasureDimensionKey = "MeasureDimensionKey";
        internal const string cTimeDimensionKey = "TimeDimensionKey";
        internal const string cDefaultDimensionKey = "DefaultColorKey";
        internal const string cEmptyDimensionKey = "EmptyColorKey";

        /// <summary>
        /// Maps key strings to boxed ColorScheme values; GetColor casts each value back to
        /// ColorScheme.
        /// </summary>
        private Hashtable oColors;
		public DimensionColorMapperDocument(ApplicationInstance app) : base(app)
		{
			// The table is new at this point, so each ContainsKey check is false and all four
			// defaults are added.
			oColors = new Hashtable();
			if (!oColors.ContainsKey(cMeasureDimensionKey))
				oColors.Add(cMeasureDimensionKey, ColorSchemes.MeasuresColor);
			if (!oColors.ContainsKey(cTimeDimensionKey))
				oColors.Add(cTimeDimensionKey, ColorSchemes.TimeColor);
			if (!oColors.ContainsKey(cDefaultDimensionKey))
				oColors.Add(cDefaultDimensionKey, ColorSchemes.DefaultColor);
			if (!oColors.ContainsKey(cEmptyDimensionKey))
				oColors.Add(cEmptyDimensionKey, ColorSchemes.DisabledColor);
		}

		internal void AddColor(string key, ColorScheme colors)
		{
			// A null key is rejected up front, and an existing key has its scheme replaced, so
			// duplicates never fail.
			if (key == null) throw new NullReferenceException();
			if (oColors.ContainsKey(key))
				oColors[key] = colors;
			else
				oColors.Add(key, colors);
		}

		public ColorScheme GetColor(string key)
		{
			// Two-step fallback: null maps to the empty key (the DisabledColor scheme unless it
			// has been replaced), and any key missing from the table maps to the default key. For
			// example, GetColor("X") with no "X" entry returns the DefaultColor scheme.
			if (key == null) key = cEmptyDimensionKey;
			if (!oColors.Contains(key)) key = cDefaultDimensionKey;

			return (ColorScheme)oColors[key];
		}

		public ColorScheme GetColor(IDimension dimension)
		{
			string colorKey = null;
			// A null dimension leaves colorKey null, so the final call returns the empty-key
			// scheme.
			if (dimension != null)
				switch (dimension.DimensionType) 
				{
					case DimensionTypes.Measure:
						colorKey = cMeasureDimensionKey;
						break;
					case DimensionTypes.Time:
						colorKey = cTimeDimensionKey;
						break;
					default:
						break;
				}

			if ((colorKey == null)&&(dimension != null))
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(dimension.ParentDataSource.Tag);
				sb.Append('\\');
				sb.Append(dimension.UniqueName);
				colorKey = sb.ToString();
			}

			return GetColor(colorKey);
		}

		public static DimensionColorMapperDocument GetInstance()
		{
			// Returns null when no document is registered under cDocumentId or when the registered
			// document is of another type.
			return ApplicationInstance.Instance.GetAppDoc(cDocumentId) as DimensionColorMapperDocument;
		}
		/// <summary>
		/// Returns the live table, not a copy, so changes made through it affect GetColor.
		/// </summary>
		public Hashtable Colors
		{
			get{ return oColors;}
		}

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
        }
    }

    /// <summary>
	/// Summary description for ColorMapper.
	/// </summary>
    public struct ColorScheme
    {
        Color oBodyColor;
        Color oHeaderColor;
        Color oLineLightColor;
        Color oLineDarkColor;
        Color oTitleColor;

        System.Drawing.Pen oLineDark1, oLineLight1, oTitlePen1, oTitlePen2, oHeaderPen1, oHeaderPen2;
        SolidBrush oHeaderBrush;

        /// <summary>
        /// The pens and brush are created once per constructed scheme. Because Pen and SolidBrush
        /// are reference types, copies of this struct share the same drawing objects. Width-0 pens
        /// draw one-pixel lines, and the "2" variants draw lines two units wide.
        /// </summary>
        internal ColorScheme(Color bodyColor, Color headerColor, Color lineLight, Color lineDark, Color titleColor)
        {
            oBodyColor = bodyColor;
            oHeaderColor = headerColor;
            oLineLightColor = lineLight;
            oLineDarkColor = lineDark;
            oTitleColor = titleColor;

            oLineLight1 = new Pen(lineLight, 0f);
            oLineDark1 = new Pen(lineDark, 0f);
            oTitlePen1 = new Pen(titleColor, 0f);
            oTitlePen2 = new Pen(titleColor, 2f);
            oHeaderPen1 = new Pen(headerColor, 0f);
            oHeaderPen2 = new Pen(headerColor, 2f);
            oHeaderBrush = new SolidBrush(headerColor);
        }

        public Pen LineLight1 { get { return oLineLight1; } }
        public Pen LineDark1 { get { return oLineDark1; } }
        public Pen TitlePen1 { get { return oTitlePen1; } }
        public Pen TitlePen2 { get { return oTitlePen2; } }
        public Pen HeaderPen1 { get { return oHeaderPen1; } }
        public Pen HeaderPen2 { get { return oHeaderPen2; } }
        public Brush HeaderBrush { get { return oHeaderBrush; } }
        public Color BodyColor { get { return oBodyColor; } }
        public Color HeaderColor { get { return oHeaderColor; } }
        public Color LineLightColor { get { return oLineLightColor; } }
        public Color LineDarkColor { get { return oLineDarkColor; } }
        public Color TitleColor { get { return oTitleColor; } }
    }

    class ColorSchemes
    {
        protected static ColorScheme oTimeColor, oMeasureColor, oDefaultColor,
            oDisabledColor, oCyan, oRed, oBlue, oBrown, oGray, oSetCreatorScheme;
        protected static ColorScheme oXPControl;
        /// <summary>
        /// Chained assignments make some names hold equal schemes: Gray with Disabled, Red with
        /// Measure, and Blue with Time. oCyan is assigned twice and keeps the second scheme, which
        /// matches Default; SetCreatorScheme keeps the first, whose colors match Brown.
        /// </summary>
        static ColorSchemes()
        {
            oXPControl = new ColorScheme(Color.FromArgb(252, 252, 254), Color.FromArgb(242, 243, 238), Color.White, Color.FromArgb(216, 210, 189), Color.Black);

            oSetCreatorScheme = oCyan = new ColorScheme(Color.FromArgb(233, 222, 205), Color.FromArgb(102, 68, 46), Color.FromArgb(255, 255, 250), Color.FromArgb(190, 167, 153), Color.White);

            oDefaultColor = oCyan = new ColorScheme(Color.FromArgb(214, 229, 238), Color.FromArgb(48, 95, 125), Color.FromArgb(248, 253, 255), Color.FromArgb(101, 146, 168), Color.White);
            oBrown = new ColorScheme(Color.FromArgb(233, 222, 205), Color.FromArgb(102, 68, 46), Color.FromArgb(255, 255, 250), Color.FromArgb(190, 167, 153), Color.White); ;
            oGray = oDisabledColor = new ColorScheme(Color.FromArgb(205, 213, 218), Color.FromArgb(89, 97, 123), Color.FromArgb(252, 252, 255), Color.FromArgb(144, 151, 159), Color.White);
            oRed = oMeasureColor = new ColorScheme(Color.FromArgb(241, 218, 210), Color.FromArgb(137, 21, 15), Color.FromArgb(255, 249, 249), Color.FromArgb(190, 167, 153), Color.White);
            oBlue = oTimeColor = new ColorScheme(Color.FromArgb(191, 212, 237), Color.FromArgb(34, 74, 140), Color.FromArgb(250, 250, 255), Color.FromArgb(72, 104, 169), Color.White);
        }

        public static ColorScheme XPControl { get { return oXPControl; } }
        public static ColorScheme SetCreatorScheme { get { return oSetCreatorScheme; } }
        public static ColorScheme MeasuresColor { get { return oMeasureColor; } }
        public static ColorScheme TimeColor { get { return oTimeColor; } }
        public static ColorScheme DefaultColor { get { return oDefaultColor; } }
        public static ColorScheme DisabledColor { get { return oDisabledColor; } }
        public static ColorScheme Cyan { get { return oCyan; } }
        public static ColorScheme Red { get { return oRed; } }
        public static ColorScheme Brown { get { return oBrown; } }
        public static ColorScheme Blue { get { return oBlue; } }
        public static ColorScheme Gray { get { return oGray; } }
    }
}
