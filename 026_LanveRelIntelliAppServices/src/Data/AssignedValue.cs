/*
 * Pairs an assignable (a member or a set) with a string value and moves the pair to and from XML.
 * Serialize writes an "AV" element, with a "Value" attribute only when the value is non-empty, and
 * nests the assignable's own element inside it. Deserialize reads that attribute, steps onto the
 * nested element and uses its name to choose a set reader or a member reader, which it builds from
 * the data source document's session and data source name.
 */
using System;
using System.Xml;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
	public class AssignedValue
	{
		protected const string XmlValueAtt = "Value";

		internal const string XmlRoot = "AV";

		public IAssignable Assignable { get; protected set; }

		public string Value { get; protected set; }

		public AssignedValue( IAssignable assignable, string value )
		{
			PrismNullArgumentException.VerifyNotNull( assignable, "assignable" );
			// A null value is stored as an empty string, so Value is never null and Serialize
			// leaves the attribute out.
			if ( value == null )
			{
				value = string.Empty;
			}
			this.Assignable = assignable;
			this.Value = value;
		}

		/// <summary>
		/// Leaves Assignable null; Deserialize is expected to fill it in after this constructor
		/// runs.
		/// </summary>
		internal AssignedValue()
		{
			this.Value = string.Empty;
		}

		public virtual void Deserialize( XmlTextReader reader, DataSourceDocument dsdoc , SerializationContext context )
		{
			if ( reader.MoveToAttribute( XmlValueAtt ) )
			{
				this.Value = reader.Value;
			}
			// This moves the reader from the attribute onto the next node, whose name then selects
			// the reader to use.
			reader.Read();
			if ( reader.Name == "Set" )
			{
				Assignable = ( IAssignable )new SetReader( dsdoc.Parent.UalSession, dsdoc.DataSource.Name ).Read( reader, context );
			}
			else
			{
				Assignable = ( IAssignable )new MemberReader( dsdoc.Parent.UalSession, dsdoc.DataSource.Name ).Read( reader, context );
			}
			reader.Read();
		}

		public virtual void Serialize( XmlTextWriter writer, SerializationContext context )
		{
			writer.WriteStartElement(XmlRoot);
			if (this.Value != string.Empty)
			{
				writer.WriteAttributeString(XmlValueAtt, Value);
			}

            // Only members and sets can be written; any other assignable throws, so Deserialize
            // never meets a third kind.
            if (Assignable is Prism.Libraries.QuestionComposition.Data.IMember)
				new MemberWriter().Write(Assignable, writer, context, SerializationType.ApplicationItem);
            else if (Assignable is Prism.Libraries.QuestionComposition.Data.Sets.Set) 
				new SetWriter().Write(Assignable, writer, context, SerializationType.ApplicationItem);
			else
				throw new NotImplementedException("Unsupport Assignable");

			writer.WriteEndElement();
		}
	}
}
