
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Logical connective between conditions; None means no connective.
    /// </summary>
    public enum RelationType { None, And, Or }
}
