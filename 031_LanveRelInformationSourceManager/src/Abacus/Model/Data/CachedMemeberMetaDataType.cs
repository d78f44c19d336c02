/*
 * Two-valued metadata kind: RegularColumn is 0 and DimensionTable is 1.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model.Data
{
    public enum CachedMemeberMetaDataType { RegularColumn, DimensionTable }
}
