namespace Prism.Dravovex.Managers.Edges
{
    /// <summary>
    /// Executes when an edge is to drop.
    /// </summary>
    public interface IEdgeDropValidator
    {

        /// <summary>
        /// Returns a validation result for the given drop arguments.
        /// </summary>
        EdgeDropValidationResult Validate(EdgeDropValidationArgs args);
    }
}
