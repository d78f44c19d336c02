/*
 * Internal context kinds with single-bit values 1, 2 and 4, so they can be combined bitwise.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    enum TranslationContextType
    {
        Axis = 1,
        CalculatedMember = 2,
        Background = 4
    }
}
