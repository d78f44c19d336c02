/*
 * Slicer kinds in cached execution: Decenadants or Filter.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    public enum SlicerTypes
    {
        Decenadants,
        Filter
    }
}
