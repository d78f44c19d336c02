
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Logical connective between conditions (None means no connective), or the direction of a
    /// relation (Direct, Inverted).
    /// </summary>
    public enum RelationType { None, And, Or, Direct, Inverted }
}
