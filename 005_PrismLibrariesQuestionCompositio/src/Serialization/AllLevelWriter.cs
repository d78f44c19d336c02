using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports writing a serialized AllLevel, without the members collection.
    /// </summary>
    public class AllLevelWriter : LevelWriter
    {
        // New start element for serialization to differentiate from LevelWriter.
        internal new const string START_ELEMENT = "AllLevel";

        protected override void WriteStartElement(object o, Serialization.SerializationContext context, Serialization.SerializationType type)
        {
            xtw.WriteStartElement(START_ELEMENT);
        }

        /// <summary>
        /// Parent dimension and ordinal are written only the first time in a context. Returning
        /// false stops MetaData and members from being written.
        /// </summary>
        protected override bool WriteStartElementAttributes(object o, Serialization.SerializationContext context, Serialization.SerializationType type)
        {
            AllLevel lvl = (AllLevel)o;

            //write UniqueName
            xtw.WriteAttributeString(ATTR_UNIQUENAME, lvl.UniqueName);

            if (!context.ContainsLevel(lvl))
            {
                context.AddLevel(lvl);                

                //write parentdimension uniquename
                xtw.WriteAttributeString(ATTR_PARENTDIMENSIONUNIQUENAME, lvl.ParentDimension.UniqueName);

                //write ordinal
                xtw.WriteAttributeString(ATTR_ORDINAL, lvl.Ordinal.ToString());
            }

            //Do not write MetaData or members.
            return false;
        }
    }
}
