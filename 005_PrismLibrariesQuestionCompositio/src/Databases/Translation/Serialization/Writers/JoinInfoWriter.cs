/*
 * Declares the writer for an ISqlTableJoinInfo, taking the join info, the target XmlTextWriter and
 * the SerializationContext that holds table IDs.
 */
using System.Xml;

using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.Writers
{
    internal class JoinInfoWriter
    {
        public JoinInfoWriter()
        {
        }

        public void Write(ISqlTableJoinInfo joinInfo, XmlTextWriter xtw, SerializationContext context)
        {
        }
    }
}
