/*
 * Keeps an ordered list of smart range formats that subclasses fill in their constructors, along
 * with named slots for the header, body, subtotal, stripe and value formats. A theme template can
 * restyle every listed format through its ThemeKey. Prepare readies each listed format, and
 * EvaluateFormats returns the listed formats that accept a given range and position. All three
 * loops walk the same list in insertion order, so the order in which a subclass adds formats is
 * the order in which they are themed, prepared and matched.
 */
namespace LanveRel.GridServices.Appearance
{
    using LanveRel.GridServices.Appearance.Styles;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Drawing;
    using Prism.Runtime.Common.Drawing.Theme;
    using BorderEdgeType = Prism.Runtime.Base.BorderEdgeType;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class AppearanceFormatsTemplate
    {
        /// <summary>
        /// Named slots for individual formats; a format is reached by the loops below only if it
        /// was also added to formats.
        /// </summary>
        protected ISmartRangeFormat headerFormat;
        protected ISmartRangeFormat bodyFormat;
        protected ISmartRangeFormat verticalSubtotals;
        protected ISmartRangeFormat horizontalSubtotals;
        protected StripeSmartRangeFormat columnBodyStripes;
        protected StripeSmartRangeFormat rowBodyStripes;
        protected ISmartRangeFormat valuesFormat;

        /// <summary>
        /// The list that ApplyThemeTemplate, Prepare and EvaluateFormats iterate, created empty by
        /// the constructor and filled by subclasses.
        /// </summary>
        protected IList<ISmartRangeFormat> formats;
        protected Appearance appearance;
        

        public AppearanceFormatsTemplate(Appearance appearance)
        {
            formats = new List<ISmartRangeFormat>();
            this.appearance = appearance;
        }

        /// <summary>
        /// Looks up each listed format's ThemeKey, cast to int, in template.Elements; formats with
        /// no entry or a null element keep their current styling.
        /// </summary>
        public void ApplyThemeTemplate(IThemeTemplate template)
        {
            ISmartRangeFormat format = null;
            for (int i = 0; i < formats.Count; i++)
            {
                format = formats[i];
                GridThemeElementNames index = format.ThemeKey;
                IThemeElement element = null;
                if (template.Elements.TryGetValue((int)index, out element) && element != null)
                {
                    formats[i].ApplyTheme(element);
                }
            }
            // The generation counter rises by one on every call after the loop, even when the list
            // is empty or nothing matched.
            appearance.CurrentGeneration = appearance.CurrentGeneration + 1;
        }

        /// <summary>
        /// Calls Prepare on each listed format in list order; a format held only in a named slot is
        /// not prepared here.
        /// </summary>
        public void Prepare()
        {
            for (int i = 0; i < formats.Count; i++)
            {
                formats[i].Prepare();
            }
        }

        /// <summary>
        /// Setting this or the other format properties replaces only the field; the formats list
        /// keeps the object added at construction.
        /// </summary>
        public ISmartRangeFormat HeaderFormat
        {
            get { return headerFormat; }
            set { headerFormat = value; }
        }

        public ISmartRangeFormat BodyFormat
        {
            get { return bodyFormat; }
            set { bodyFormat = value; }
        }

        public ISmartRangeFormat VerticalSubTotals
        {
            get { return verticalSubtotals; }
            set { verticalSubtotals = value; }
        }

        public ISmartRangeFormat HorizontalSubTotals
        {
            get { return horizontalSubtotals; }
            set { horizontalSubtotals = value; }
        }

        public ISmartRangeFormat ValuesFormat
        {
            get { return valuesFormat; }
            set { valuesFormat = value; }
        }

        /// <summary>
        /// Builds an AdvancedBorder and applies each side whose flag is set, or every side when all
        /// bits of All are present; for example, Left|Top applies only Left and then Top.
        /// </summary>
        private void CreateBorders(BorderEdgeType edgeType)
        {
            AdvancedBorder border = null;

            if (border == null)
            {
                border = new AdvancedBorder(edgeType);
            }

            if ((short)(edgeType & BorderEdgeType.Left) == (short)BorderEdgeType.Left || (short)(edgeType & BorderEdgeType.All) == (short)BorderEdgeType.All)
            {
                border.ApplyBorderEdge(BorderEdgeType.Left);
            }

            if ((short)(edgeType & BorderEdgeType.Right) == (short)BorderEdgeType.Right || (short)(edgeType & BorderEdgeType.All) == (short)BorderEdgeType.All)
            {
                border.ApplyBorderEdge(BorderEdgeType.Right);
            }

            if ((short)(edgeType & BorderEdgeType.Top) == (short)BorderEdgeType.Top || (short)(edgeType & BorderEdgeType.All) == (short)BorderEdgeType.All)
            {
                border.ApplyBorderEdge(BorderEdgeType.Top);
            }

            if ((short)(edgeType & BorderEdgeType.Bottom) == (short)BorderEdgeType.Bottom || (short)(edgeType & BorderEdgeType.All) == (short)BorderEdgeType.All)
            {
                border.ApplyBorderEdge(BorderEdgeType.Bottom);
            }

            // Internals is not a side; it is ORed into the default edge's type instead.
            if ((short)(edgeType & BorderEdgeType.Internals) == (short)BorderEdgeType.Internals)
            {
                IBorderEdge defaultBorderEdge = border.DefaultBorderEdge;
                defaultBorderEdge.Type |= BorderEdgeType.Internals;
            }

            if ((short)(edgeType & BorderEdgeType.All) == (short)BorderEdgeType.All)
            {
                IBorderEdge defaultBorderEdge = border.DefaultBorderEdge;
                defaultBorderEdge.Type |= BorderEdgeType.All;
            }

            // When this test passes, the border is replaced by a fresh one built with None.
            if ((short)(edgeType & BorderEdgeType.None) == (short)BorderEdgeType.None)
            {
                border = new AdvancedBorder(BorderEdgeType.None);
            }
        }

        /// <summary>
        /// Returns a new list of every listed format whose Evaluate accepts the range at this
        /// position, kept in list order, so one cell can match several formats.
        /// </summary>
        internal List<ISmartRangeFormat> EvaluateFormats(IMatrixRange range, Point position)
        {
            List<ISmartRangeFormat> matchedFormats = new List<ISmartRangeFormat>();
            // A null or empty format list yields an empty list rather than null.
            if (formats == null || formats.Count == 0)
            {
                return new List<ISmartRangeFormat>();
            }
            ISmartRangeFormat format = null;
            for (int i = 0; i < formats.Count; i++)
            {
                format = formats[i];
                if (format.Evaluate(range, position))
                {
                    matchedFormats.Add(format);
                }
            }
            return matchedFormats;
        }
    }
}
