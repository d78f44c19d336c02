/*
 * Rebuilds an AssignablesPlaceholder from its start element's link attribute, using the writer's
 * ATTR_LINK name; a missing attribute yields a null link.
 */
using Prism.Libraries.QuestionComposition.Data;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class AssignablesPlaceholderReader : GenericReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			return new AssignablesPlaceholder(startElementAttributes[AssignablesPlaceholderWriter.ATTR_LINK]);
		}
	}
}
