/*
 * Column kinds Base, Custom, Derived and Merged, numbered 0 to 3.
 */
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public enum ColumnType { Base, Custom, Derived, Merged }
}
