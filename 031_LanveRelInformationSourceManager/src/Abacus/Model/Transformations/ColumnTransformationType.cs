/*
 * Column transformation kinds: Regular is 0 and Lookup is 1.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public enum ColumnTransformationType { Regular, Lookup }
}
