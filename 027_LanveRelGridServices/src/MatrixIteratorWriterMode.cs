/*
 * Three writer modes: All = 0, Values = 1, Members = 2.
 */
namespace LanveRel.GridServices
{
    public enum MatrixIteratorWriterMode : int
    {
        All,
        Values,
        Members
    }
}
