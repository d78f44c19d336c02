/*
 * An empty internal type whose only member is a parameterless constructor.
 */
namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    class ZohoCRMTokenReader
    {
        public ZohoCRMTokenReader() { }
    }
}
