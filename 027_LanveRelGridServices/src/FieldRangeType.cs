/*
 * Kinds of field range, with explicit values zero through three.
 */
namespace LanveRel.GridServices
{
    public enum FieldRangeType
    {

            dimension = 0,
            level = 1,
            slicer = 2,
            empty = 3

    }
}
