/*
 * Value comparisons numbered from Equal 0 to LessThanOrEqual 4.
 */
namespace LanveRel.InformationSourceManager.Tools
{
    public enum FilterByValueTypes { Equal, GreaterThan, LessThan, GreaterThanOrEqual, LessThanOrEqual }
}
