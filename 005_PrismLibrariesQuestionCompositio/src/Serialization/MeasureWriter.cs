/*
 * Writes a measure as a Measure element carrying its unique name, name, caption and visibility,
 * followed by a Metadata child and a Level child that holds its parent level. The serialization
 * context tracks measures already written. For a repeat, the attribute step stops after UniqueName
 * and returns false, and MeasureReader resolves that unique name from its own context. The
 * children are written Metadata first, then Level, which is the order MeasureReader reads them
 * back.
 */
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Writes a "PrismMeasure" object to an XML file.
    /// Derived from GenericWriter.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    public class MeasureWriter : GenericWriter
    {
        internal const string START_ELEMENT   = "Measure";
        internal const string ATTR_DATATYPE   = "DataType";
        internal const string ATTR_NAME = "Name";
        internal const string ATTR_CAPTION = "Caption";
        internal const string ATTR_UNIQUENAME = "UniqueName";
        internal const string ATTR_NUMERICPRECISION   = "NumericPrecision";
        internal const string ATTR_NUMERICSCALE   = "NumericScale";
        internal const string ATTR_VISIBLE = "Visible";

        /// <summary>
        /// Child element names shared with MeasureReader, which looks for exactly these names when
        /// skipping or reading nodes.
        /// </summary>
        internal const string NODE_METADATA = "Metadata";
        internal const string NODE_LEVEL = "Level";


        #region Grand-Writer Overrides
        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            this.xtw.WriteStartElement(START_ELEMENT);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            Measure measure = (Measure)o;

            // UniqueName is written before the repeat check, so even a back-reference carries the
            // key the reader looks up.
            xtw.WriteAttributeString(ATTR_UNIQUENAME, measure.UniqueName);
            
            // The lookup must come before AddMember; in the other order the first write would
            // already count as a repeat and lose its details.
            if (context != null && context.ContainsMember(measure)) return false; // No more serialization required for Measure.

            // Caching the member.
            if (context != null)
            {
                context.AddMember(measure);
            }

            // Writing attributes.
            this.xtw.WriteAttributeString(ATTR_NAME, measure.Name);
            this.xtw.WriteAttributeString(ATTR_CAPTION, measure.Caption);
            // Visible is written as True or False, which is the form bool.Parse accepts when
            // MeasureReader reads it back.
            this.xtw.WriteAttributeString(ATTR_VISIBLE, measure.Visible.ToString());

            return true; // Measure should continue serializing attributes.
        }

        /// <summary>
        /// Metadata is written before Level; MeasureReader reads the two nodes in that same order
        /// and would not find them otherwise.
        /// </summary>
        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            Measure measure = (Measure)o;

            // Starting element for the metadata.
            this.WriteNode(NODE_METADATA, measure.Metadata, context, type);

            // Starting element for the level. The level must be wrapped into an element to prevent nesting error.
            this.WriteNode(NODE_LEVEL, measure.ParentLevel, context, type);
            
        }


        #endregion

    }

}
