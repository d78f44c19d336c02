/*
 * Reads a CalculatedMember element, or returns one already read when the element is only a
 * reference. A full element carries its attributes, then a Level or AllLevel child, then either a
 * Formula or an AggregatedSlicer depending on IsAggregation. The member is registered in the
 * context before that last child is read. The context's IsSharingCustomMetadata flag stays set for
 * the whole of the outermost read.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports reading a serialized CalculatedMember.
    /// </summary>
    public class CalculatedMemberReader : GenericReader
    {
        protected UalSession session;
        protected string dataSourceName;

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueName = startElementAttributes["UniqueName"];

            // A reference carries no Name attribute. It is resolved from the context only when the
            // context tracks calculated members; otherwise a new member is built from the element.
            if (context != null && context.HandleCalculatedMembers && context.ContainsCalculatedMember(dataSourceName, uniqueName) && startElementAttributes["Name"] == null)
                return context.GetCalculatedMember(dataSourceName, uniqueName);

            // Only the reader that turns the flag on turns it off again, so nested calculated
            // member reads leave it set for the outer one.
            bool sharingCustomMetadata = false;
            if (context != null && !context.IsSharingCustomMetadata)
            {
                sharingCustomMetadata = true;
                context.IsSharingCustomMetadata = true;
            }

            string caption = startElementAttributes["Caption"];
            // bool.Parse, int.Parse and long.Parse throw if these attributes are missing or
            // malformed; Aggregation holds the integer value of an AggregationTypes member.
            bool isaggr = bool.Parse(startElementAttributes["IsAggregation"]);
            AggregationTypes aggtype = (AggregationTypes)int.Parse(startElementAttributes["Aggregation"]);
            long lastmodified = long.Parse(startElementAttributes["LastModified"]);

            object valueIfNull = null;
            // ValueIfNull is stored as an int when it parses as one, and otherwise as a double,
            // written with the invariant culture or, in older files, the current one. Text that
            // parses as neither leaves it null.
            if(!string.IsNullOrEmpty(startElementAttributes["ValueIfNull"]))
            {
                string valueText = startElementAttributes["ValueIfNull"];
                int valueInt;
                double valueDouble;
                if (int.TryParse(valueText, out valueInt))
                    valueIfNull = valueInt;
                else if (double.TryParse(valueText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valueDouble) || double.TryParse(valueText, out valueDouble))
                    valueIfNull = valueDouble;
            }
            // The level child must come first, and the member is built on it.
            ILevel level = (ILevel)ReadNode(LevelWriter.START_ELEMENT, context);

            CalculatedMember calcMem = new CalculatedMember(level, uniqueName, caption);

            // Registering before the formula or slicer is read means a reference to this member
            // inside them resolves to this object from the context.
            if (context != null && context.HandleCalculatedMembers)
                context.AddCalculatedMember(calcMem);

            if (!isaggr)
            {
                CalculationFormulaReader calcFormulaReader = new CalculationFormulaReader(session, dataSourceName);
                CalculationFormula calcFormula = (CalculationFormula)ReadNode("Formula", calcFormulaReader, context);                
                calcMem.Formula = calcFormula;
            }
            else
            {
                SlicerReader slicerReader = new SlicerReader(session, dataSourceName);
                ISlicer slicer = (ISlicer)ReadNode("AggregatedSlicer", slicerReader, context);                
                calcMem.SetAsAggregation(slicer, aggtype);
            }

            calcMem.LastModified = lastmodified;
            calcMem.ValueIfNull = valueIfNull;

            if (sharingCustomMetadata)
            {
                context.IsSharingCustomMetadata = false;
            }

            return calcMem;
        }

        /// <summary>
        /// These level readers are created anew on each request, and any other name goes to the
        /// base lookup.
        /// </summary>
        protected override GenericReader GetGenericReader(string nodeName)
        {
            if (nodeName == AllLevelWriter.START_ELEMENT)
                return new AllLevelReader(session, dataSourceName);
            else if (nodeName == LevelWriter.START_ELEMENT)
                return new LevelReader(session, dataSourceName);

            return base.GetGenericReader(nodeName);
        }

        /// <summary>
        /// Initializes a new instance of CalculatedMemberReader.
        /// </summary>
        /// <param name="session">The Ual session to use .</param>
        /// <param name="dataSourceName">The complex source that the serialized Level belongs to.</param>
        public CalculatedMemberReader(UalSession session, string dataSourceName)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (dataSourceName == null)
                throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }
    }
}
