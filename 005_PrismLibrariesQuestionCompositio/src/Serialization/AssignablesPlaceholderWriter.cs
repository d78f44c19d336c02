/*
 * Writes an AssignablesPlaceholder as an element carrying only its link attribute, which
 * AssignablesPlaceholderReader reads back.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class AssignablesPlaceholderWriter : GenericWriter
	{
		/// <summary>
		/// The element name is taken from the class name, so renaming AssignablesPlaceholder
		/// changes the element that gets written.
		/// </summary>
		public static readonly string XmlRoot = typeof(AssignablesPlaceholder).Name;

		internal const string ATTR_LINK = "link";

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(XmlRoot);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			// The cast throws InvalidCastException if any other type is passed in.
			AssignablesPlaceholder assnPlaceholder = (AssignablesPlaceholder)o;
			xtw.WriteAttributeString(ATTR_LINK, assnPlaceholder.Link);
			return true;
		}

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			// No contents for writing by design
		}
	}
}
