/*
 * Reads an AssignableCollection or AssignableDictionary element back into the matching collection
 * type. ReadContent takes the child objects returned by the base ReadCollection and adds each to a
 * collection sized to their count, choosing the type from the start node name. GetGenericReader
 * supplies the reader for each child element name. It builds that reader from the session and data
 * source given to the constructor and keeps one instance per name for reuse.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports reading a serialized AssignablesCollection.
    /// </summary>
    public class AssignableCollectionReader : GenericReader
    {
        /// <summary>
        /// Initializes a new instance of AssignableCollectionReader.
        /// </summary>
        /// <param name="session">The Ual session to use .</param>
        /// <param name="dataSourceName">The complex source that the serialized Level belongs to.</param>
        public AssignableCollectionReader(UalSession session, string dataSourceName)
        {
            // Both arguments are required because most of the child readers built in
            // GetGenericReader take them.
            if (session == null)
                throw new ArgumentNullException("session");
            if (dataSourceName == null)
                throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        protected UalSession session;
        protected string dataSourceName;

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            // Children are read before the collection type is chosen, so an unexpected start node
            // is reported only after its content has been consumed.
            ArrayList assignables = ReadCollection(context);
            IAssignableCollection collection = null;

            if (this.StartNode == "AssignableCollection")
                collection = new AssignableCollection(assignables.Count);
            else if (this.StartNode == "AssignableDictionary")
                collection = new AssignableDictionary(assignables.Count);
            else
                throw new InvalidOperationException(
                    "TextReader at node '" + this.xtr.Name + "' but requested node was 'AssignableCollection' or 'AssignableDictionary'.");

            // Each child must implement IAssignable, or the cast throws InvalidCastException.
            for (int i = 0; i < assignables.Count; i++)
            {
                collection.Add((IAssignable)assignables[i]);
            }

            return collection;
        }

        /// <summary>
        /// Maps an element name to the reader created for it, so every element with that name read
        /// by this object goes through the same reader instance.
        /// </summary>
        private Hashtable readerCache = new Hashtable();

        protected override GenericReader GetGenericReader(string nodeName)
        {
            // The fields are protected and can be changed after construction, so they are checked
            // again before any reader is built from them.
            if (session == null)
                throw new InvalidOperationException("Field 'session' was not initialized. Cannot perform this operation.");

            if (dataSourceName == null)
                throw new InvalidOperationException("Field 'dataSourceName' was not initialized. Cannot perform this operation.");

            if (readerCache.ContainsKey(nodeName))
                return (GenericReader)readerCache[nodeName];
            GenericReader reader = null;

            // AllLevel and Level are matched through the writers' START_ELEMENT constants, so
            // these names follow what AllLevelWriter and LevelWriter emit. The four member element
            // names all map to MemberReader.
            if (nodeName == AllLevelWriter.START_ELEMENT)
                reader = new AllLevelReader(session, dataSourceName);
            else if (nodeName == "CalculatedMember")
                reader = new CalculatedMemberReader(session, dataSourceName);
            else if (nodeName == "Formula")
                reader = new CalculationFormulaReader(session, dataSourceName);
            else if (nodeName == "CalendarTimeDimension")
                reader = new CalendarTimeDimensionReader(session, dataSourceName);
            else if (nodeName == "Dimension")
                reader = new DimensionReader(session, dataSourceName);
            else if (nodeName == "Function")
                reader = new FunctionReader(session, dataSourceName);
            else if (nodeName == LevelWriter.START_ELEMENT)
                reader = new LevelReader(session, dataSourceName);
            else if (nodeName == "MeasuredValue")
                reader = new MeasuredValueReader(session, dataSourceName);
            else if (nodeName == "AllMember" ||
                nodeName == "EmptyMember" ||
                nodeName == "Member" ||
                nodeName == "VirtualMember")
                reader = new MemberReader(session, dataSourceName);
            else if (nodeName == "Measure")
                reader = new MeasureReader(session, dataSourceName);
            else if (nodeName == "Slicer")
                reader = new SlicerReader(session, dataSourceName);
            else if (nodeName == "StaticNumber")
                reader = new StaticNumberReader();
            else if (nodeName == "StaticString")
                reader = new StaticStringReader();
            else if (nodeName == "StaticBoolean")
                reader = new StaticBooleanReader();
            else if (nodeName == "Operator")
                reader = new OperatorReader(session, dataSourceName);
            else if (nodeName == "Set")
                reader = new SetReader(session, dataSourceName);
            else if (nodeName == AssignablesPlaceholderWriter.XmlRoot)
                reader = new AssignablesPlaceholderReader();

            // Only readers built here are cached. A name this method does not know falls through
            // to the base lookup, which runs again for each such element.
            if (reader != null)
            {
                readerCache.Add(nodeName, reader);
                return reader;
            }

            return base.GetGenericReader(nodeName);
        }
    }
}
