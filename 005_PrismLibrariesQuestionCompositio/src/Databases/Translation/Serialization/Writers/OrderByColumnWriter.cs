/*
 * Declares the writer for an IOrderByColumn, which pairs a column with a sort direction; Write
 * takes that column, the target XmlTextWriter and the SerializationContext.
 */
using System.Xml;

using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.Writers;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.Writers
{
    internal class OrderByColumnWriter
    {
        public OrderByColumnWriter()
        {
        }

        public void Write(IOrderByColumn orderByColumn, XmlTextWriter xtw, SerializationContext context)
        {
        }
    }
}
