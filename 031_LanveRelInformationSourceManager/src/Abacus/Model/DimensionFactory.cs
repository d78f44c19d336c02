/*
 * Chooses a dimension kind from a view column's SQL type, builds dimensions new or from XML, and
 * adds the standard set of measures for text, numeric and date-time dimensions.
 */
using System;
using System.Data;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public static class DimensionFactory
    {
        /// <summary>
        /// Any SQL type not listed here, such as VarChar, Bit or Date, falls through to Text.
        /// </summary>
        public static DimensionType GetDefaultDimensionType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Real:
                case SqlDbType.SmallInt:
                case SqlDbType.TinyInt:
                    return DimensionType.Numeric;
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                    return DimensionType.Binary;
                case SqlDbType.Image:
                    return DimensionType.Image;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                case SqlDbType.DateTime2:
                    return DimensionType.DateTime;
                default:
                    return DimensionType.Text;
            }
        }


        public static Dimension Create(ViewColumn c)
        {
            Dimension d = null;

            // Uses ColumnTools.IsDateTime, which is wider than the switch above, so Date, Time and
            // DateTimeOffset columns get a TimeDimension even though GetDefaultDimensionType maps
            // them to Text.
            if (ColumnTools.IsDateTime(c.Column.DataType))
            {
                d = new TimeDimension(c, MetadataNames.GetValidDimensionName(c));
            }
            else
            {
                d = new Dimension(c, GetDefaultDimensionType(c.Column.DataType), MetadataNames.GetValidDimensionName(c));
            }

            return d;
        }

        /// <summary>
        /// Finds the view column from the element's Table and Column attributes, then builds the
        /// dimension from the same element.
        /// </summary>
        internal static Dimension Create(XElement root, View view)
        {
            string tname = root.GetAttString("Table");
            string cname = root.GetAttString("Column");

            ViewColumn c = view.GetViewColumn(tname, cname);

            return Create(root, c);
        }

        /// <summary>
        /// The element name chooses TimeDimension or Dimension. LoadXml then fills it, and the
        /// result is attached to the column, replacing any earlier dimension.
        /// </summary>
        internal static Dimension Create(XElement root, ViewColumn c)
        {
            Dimension d;

            if (root.Name.LocalName.Equals(typeof(TimeDimension).Name))
            {
                d = new TimeDimension(c);
            }
            else
            {
                d = new Dimension(c);
            }

            d.LoadXml(root);
            
            c.Dimension = d;

            return d;
        }

        #region measures

        /// <summary>
        /// Adds two measures for Text, six for Numeric and eight count measures for DateTime. Any
        /// other type, such as Binary or Image, gets no measures.
        /// </summary>
        internal static void CreateMeasures(Dimension d)
        {
            if (d.Type == DimensionType.Text)
            {
                d.Measures.Add(new Count(d));
                d.Measures.Add(new CountDuplicates(d));
            }

            else if (d.Type == DimensionType.Numeric)
            {
                d.Measures.Add(new Sum(d));
                d.Measures.Add(new Avg(d));
                d.Measures.Add(new Min(d));
                d.Measures.Add(new Max(d));
                d.Measures.Add(new Count(d));
                d.Measures.Add(new CountDuplicates(d));
            }

            else if (d.Type == DimensionType.DateTime)
            {
                d.Measures.Add(new CountDays(d));
                d.Measures.Add(new DupCountDays(d));
                d.Measures.Add(new CountMonths(d));
                d.Measures.Add(new DupCountMonths(d));
                d.Measures.Add(new CountQuarters(d));
                d.Measures.Add(new DupCountQuarters(d));
                d.Measures.Add(new CountYears(d));
                d.Measures.Add(new DupCountYears(d));
            }
        }

        #endregion
    }
}
