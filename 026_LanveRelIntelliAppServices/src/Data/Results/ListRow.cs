/*
 * A list row that extends an assigned value with a contribution string. It reads and writes itself
 * as an "LR" XML element whose value and contribution are optional attributes and whose child is
 * either a set or a member.
 */
namespace LanveRel.IntelliAppServices.Data.Results
{
    using System;
    using System.Xml;
    using LanveRel.InformationSourceManager.Documents;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Serialization;

    
    public class ListRow : AssignedValue
    {
        internal const string XmlRoot = "LR";
        private const string XmlContributionAtt = "C";

        public ListRow(IAssignable assignable, string value, string contribution)
            : base(assignable, value)
        {
            // Null becomes empty, so Serialize can test Contribution.Length without a null check.
            if (contribution == null)
            {
                contribution = string.Empty;
            }
            Contribution = contribution;
        }

        /// <summary>
        /// Used before Deserialize fills the row. Contribution starts empty so a missing attribute
        /// leaves it empty.
        /// </summary>
        internal ListRow()
        {
            Contribution = string.Empty;
        }

        public string Contribution { get; private set; }

        public override void Deserialize(XmlTextReader reader, DataSourceDocument dsdoc, SerializationContext context)
        {
            if (reader.MoveToAttribute(XmlValueAtt))
            {
                Value = reader.Value;
            }
    
            if (reader.MoveToAttribute(XmlContributionAtt))
            {
                Contribution = reader.Value;
            }
            // Moves from the row's attributes to its child element.
            reader.Read();

            // A child named "Set" is read as a set. Any other child is read as a member through
            // the data source's session and name.
            if (reader.Name == "Set")
            {
                Assignable = (IAssignable)new SetReader(dsdoc.Parent.UalSession, dsdoc.DataSource.Name).Read(reader, context);
            }
            else
            {
                Assignable = (IAssignable)new MemberReader(dsdoc.Parent.UalSession, dsdoc.DataSource.Name).Read(reader, context);
            }
            reader.Read();
        }

        public override void Serialize(XmlTextWriter writer, SerializationContext context)
        {
            writer.WriteStartElement(XmlRoot);

            // Empty strings are left out, and reading then leaves the row's defaults in place.
            if (Value.Length > 0)
            {
                writer.WriteAttributeString(XmlValueAtt, Value);
            }

            if (Contribution.Length > 0)
            {
                writer.WriteAttributeString(XmlContributionAtt, Contribution);
            }
            // Only members and sets can be written; any other assignable throws
            // NotImplementedException.
            if (Assignable is IMember)
            {
                new MemberWriter().Write(Assignable, writer, context, SerializationType.ToStream);
            }
            else if (Assignable is Set)
            {
                new SetWriter().Write(Assignable, writer, context, SerializationType.ToStream);
            }
            else
            {
                throw new NotImplementedException("Unsupport Assignable");
            }
            writer.WriteEndElement();
        }
    }
}
