/*
 * Writes a Level element whose attributes and content depend on whether the context has seen the
 * level before. A first occurrence gets full attributes plus MetaData and, for measure dimensions,
 * Members; later ones get only UniqueName. The constants are shared with the level readers and
 * AllLevelWriter.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports writing a serialized Level.
    /// </summary>
    public class LevelWriter : GenericWriter
    {
        internal const string START_ELEMENT = "Level";
        internal const string ATTR_NAME = "Name";
        internal const string ATTR_CAPTION = "Caption";
        internal const string ATTR_UNIQUENAME = "UniqueName";
        internal const string ATTR_ORDINAL = "Ordinal";
        internal const string ATTR_PARENTDIMENSIONUNIQUENAME = "ParentDimensionUniqueName";
        internal const string NODE_MEMBERS = "Members";
        internal const string NODE_METADATA = "MetaData";

        public LevelWriter()
        {
        }

        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            xtw.WriteStartElement(START_ELEMENT);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            Level level = (Level)o;

            xtw.WriteAttributeString(ATTR_UNIQUENAME, level.UniqueName);

            // Returning true on first sight lets the content be written. A repeat returns false
            // and leaves a bare reference that LevelReader resolves from its context.
            if (!context.ContainsLevel(level))
            {
                context.AddLevel(level);

                xtw.WriteAttributeString(ATTR_ORDINAL, level.Ordinal.ToString());
                xtw.WriteAttributeString(ATTR_PARENTDIMENSIONUNIQUENAME, level.ParentDimension.UniqueName);

                return true;
            }

            return false;
        }

        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            Level level = (Level)o;

            WriteNode(NODE_METADATA, (ISerializable)level.Metadata, context, type);

            // Only measure dimensions carry their members, matching LevelReader, which reads each
            // member as an IMeasure.
            if (level.ParentDimension.DimensionType == DimensionTypes.Measure)
                WriteCollection(NODE_MEMBERS, level.Members, context, type);
        }
    }
}
