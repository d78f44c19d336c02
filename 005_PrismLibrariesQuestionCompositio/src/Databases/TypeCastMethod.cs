/*
 * Declares an assembly-internal delegate that converts one untyped value into another.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    delegate object TypeCastMethod(object value);
}
