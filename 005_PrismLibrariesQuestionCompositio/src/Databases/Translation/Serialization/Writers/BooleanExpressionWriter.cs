/*
 * Declares the writer for an IBooleanExpression, taking the expression, the XmlTextWriter to emit
 * into and the SerializationContext holding the table map.
 */
using System.Xml;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.Writers
{
    internal class BooleanExpressionWriter
    {
        public BooleanExpressionWriter()
        {
        }

        public void Write(IBooleanExpression booleanExpression, XmlTextWriter xtw, SerializationContext context)
        {
        }
    }
}
