/*
 * Writes an AssignableCollection or AssignableDictionary as an element whose tag names its type,
 * with the items written through the base WriteCollection. WriteMetadataOnly first filters the
 * items down to members, dimensions and levels, then writes that subset as a new
 * AssignableCollection.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports writing a serialized AssignableCollection.
    /// </summary>
    public class AssignableCollectionWriter : GenericWriter
    {
        /// <summary>
        /// Initializes a new instance of AssignableCollectionWriter.
        /// </summary>
        public AssignableCollectionWriter()
        {
            serializeMetadataOnly = false;
        }

        /// <summary>
        /// Start element tag for assignables.
        /// </summary>
        public const string START_ELEMENT_COLLECTION = "AssignableCollection";

        /// <summary>
        /// Start element tag for dictionary.
        /// </summary>
        public const string START_ELEMENT_DICTIONARY = "AssignableDictionary";

        private bool serializeMetadataOnly;

        /// <summary>
        /// Members, dimensions and levels count as metadata; WriteMetadataOnly drops every other
        /// assignable.
        /// </summary>
        private bool IsMetadata(IAssignable assignable)
        {
            if (assignable is IMember)
                return true;
            if (assignable is IDimension)
                return true;
            if (assignable is ILevel)
                return true;

            return false;
        }

        /// <summary>
        /// Any other type throws ArgumentException, so only the two collection classes are
        /// accepted.
        /// </summary>
        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            if (o is AssignableCollection)
                xtw.WriteStartElement(START_ELEMENT_COLLECTION);
            else if (o is AssignableDictionary)
                xtw.WriteStartElement(START_ELEMENT_DICTIONARY);
            else
                throw new ArgumentException("Unexpected type.");
        }

        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            string elementTag;
            ISerializableEnumerator enumerator;
            
            if (o is AssignableCollection)
            {
                elementTag = START_ELEMENT_COLLECTION;
                // The as cast gives null if the collection does not implement
                // ISerializableEnumerator.
                enumerator = o as ISerializableEnumerator;
            }
            else if (o is AssignableDictionary)
            {
                elementTag = START_ELEMENT_DICTIONARY;
                enumerator = o as ISerializableEnumerator;
            }
            else 
            {
                throw new ArgumentException("Unexpected type.");
            }

            // The tag passed here matches the one written as the start element.
            WriteCollection(elementTag, enumerator, context, type);
        }

        /// <summary>
        /// The filtered items always go into a plain AssignableCollection, so a dictionary input is
        /// written with the AssignableCollection tag. The result is the string returned by Write.
        /// </summary>
        public string WriteMetadataOnly(object o, SerializationContext context, SerializationType type)
        {
            IAssignableCollection assignables = (IAssignableCollection)o;
            AssignableCollection assignabeleMetadata = new AssignableCollection();
            for (int i = 0; i < assignables.Count; i++)
            {
                if (IsMetadata(assignables[i]))
                    assignabeleMetadata.Add(assignables[i]);
            }
            return this.Write(assignabeleMetadata, context, type);
        }
    }
}
