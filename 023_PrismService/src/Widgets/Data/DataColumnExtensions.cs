/*
 * Extension methods that store and read per-column and per-table values in ADO.NET
 * ExtendedProperties under short keys. The values are a high-level flag, field metadata, the
 * table's metadata object and the DataPanelItem. Setters are internal while most getters are
 * public.
 */
using System.Data;
using System.Dynamic;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service.Widgets.Data
{
    public static class DataColumnExtensions
    {
        internal const string IsHighLevelProperty = "HL";
        internal const string IndexProperty = "IDX";
        /// <summary>
        /// Same key text as MetadataProperty, but this one is used on columns and MetadataProperty
        /// on tables, so they live in separate collections.
        /// </summary>
        internal const string FieldMetadataProperty = "MD";

        public const string QueryElementProperty = "DPI";
        public const string MetadataProperty = "MD";

        public static bool GetIsHighLevel(this DataColumn dcolumn)
        {
            // A missing flag reads as false; any stored value is cast directly to bool.
            var v = dcolumn.ExtendedProperties[IsHighLevelProperty];
            if (v == null)
            {
                return false;
            }

            return (bool)v;
        }
        public static obj GetMetadata(this DataTable dtable)
        {
            return dtable.ExtendedProperties[MetadataProperty] as obj;
        }
        /// <summary>
        /// The stored value may be an obj or a JSON string. A null or empty string returns null.
        /// With cache true, the parsed obj replaces the string so later calls skip parsing.
        /// </summary>
        public static obj GetFieldMetadata(this DataColumn dcolumn, bool cache)
        {
            var v = dcolumn.ExtendedProperties[FieldMetadataProperty];
            if (v is obj)
            {
                return (obj)v;
            }

            var s = v as string;
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            var o = obj.FromJson(s);
            if (cache)
            {
                dcolumn.ExtendedProperties[FieldMetadataProperty] = o;
            }

            return o;
        }
        public static DataPanelItem GetDataPanelItem(this DataColumn dcolumn)
        {
            // The collection returns null for an absent key, so this returns null when no item was
            // set.
            return (DataPanelItem)dcolumn.ExtendedProperties[QueryElementProperty];
        }

        internal static void SetIsHighLevel(this DataColumn dcolumn, bool v)
        {
            dcolumn.ExtendedProperties[IsHighLevelProperty] = v;
        }
        internal static void SetMetadata(this DataTable dtable, WidgetData metadata)
        {
            // Add throws if the table already has this key, so metadata can be set only once per
            // table.
            dtable.ExtendedProperties.Add(MetadataProperty, DynamicMetadataFactory.CreateDynamic(metadata, true));
        }
        internal static void SetFieldMetadataData(this DataColumn dcolumn, obj dvalue)
        {
            object data = null;
            if (dvalue != null)
            {
                data = dvalue;
            }
            // Add throws if the key is already present on the column. A null dvalue stores a null
            // entry, which GetFieldMetadata reads back as null.
            dcolumn.ExtendedProperties.Add(FieldMetadataProperty, data);
        }
        internal static void SetDataPanelItem(this DataColumn dcolumn, DataPanelItem dpi)
        {
            // Null removes the entry instead of storing null, so GetDataPanelItem then returns
            // null.
            if (dpi == null)
            {
                dcolumn.ExtendedProperties.Remove(QueryElementProperty);
                return;
            }

            dcolumn.ExtendedProperties[QueryElementProperty] = dpi;
        }
    }
}
