/*
 * Stage of translation under way: background, axis or measure.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum TranslationState
    {
        Background,
        Axis,
        Measure
    }
}
