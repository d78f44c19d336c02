/*
 * Holds one value of a program parameter with an IntelliValueType tag, its owning Environment and
 * an optional source id, and converts it to and from XML. The value could be a number, flag,
 * string, document reference, measure, dimension, tuple of sets, action or nested collection. The
 * value constructors pass every incoming value through SetValue, which normalizes it by type:
 * numbers become int or double, and widgets, panels and data sources become their DID strings.
 * SetValue also rebuilds tuples as freshly cloned SetCollections. Serialize writes an IntelliValue
 * element whose ValueType and SourceId attributes select a per-type writer, and Deserialize reads
 * those attributes back and dispatches to the matching reader. Callers read through the ValueAs
 * accessors, or call Resolve and GetValues to expand collections, selection widgets and actions
 * into live objects found in an Environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Tools;
using System.Xml;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base.Online;
using LanveRel.IntelliAppServices.Tools;
using System.Windows.Forms;
using Collections = Prism.Runtime.Base.Tools.Collections;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Common.Collections;
using SetCollection = Prism.Libraries.QuestionComposition.Data.Sets.SetCollection;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.AES.Documents;

namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// _value and _valueType are assigned only by SetValue, which only the value constructors call,
    /// and by Deserialize, which is public and bypasses SetValue's type checks. Environment is
    /// fixed at construction, and SourceId changes only through its internal setter.
    /// </summary>
    public sealed class IntelliValue
    {
        /// <summary>
        /// Element name for every serialized value, including nested collection items. Deserialize
        /// checks it with VerifyNode, and the recovery paths in the measure, dimension and tuple
        /// readers skip ahead to its end element.
        /// </summary>
        public const string _XmlRoot = "IntelliValue";
        const string _XmlValueTypeAtt = "ValueType";
        const string _XmlValueAtt = "Value";
        /// <summary>
        /// Single data source id and name on a tuple element; only the legacy branch of
        /// DeserializeTuple reads these, and nothing in this class writes them.
        /// </summary>
        internal const string _XmlDataSourceDIDAtt = "DSDID";
        internal const string _XmlDataSourceNameAtt = "DSName";

        /// <summary>
        /// SerializeTuple writes this attribute with the value "1", and DeserializeTuple treats its
        /// mere presence, whatever its value, as the sign of the multi-datasource format.
        /// </summary>
        const string _XmlIntelliDataValueV2 = "V2";

        #region Implementation

        /// <summary>
        /// Normalized payload whose runtime type follows _valueType: an int for Integer, a double
        /// for Double, a DID string for IWidget, Datasource, IAnalyticalPanel and ISelectionWidget,
        /// and a SetCollection for Tuple. SetValue refuses to leave it null, but the measure,
        /// dimension and tuple readers can leave it null when the data source is missing.
        /// </summary>
        private object _value;
        private IntelliValueType _valueType;


        /// <summary>
        /// Converts a Measure value to another type. Tuple wraps the member in a one-item list,
        /// Dimension takes the parent dimension through a direct IMemberExpression cast, Datasource
        /// asks the manager for the member's data source, and String takes the member's caption.
        /// Any other target type, or a null result, yields null. The result goes through the public
        /// constructor, so SetValue normalizes it for the target type; a data source document, for
        /// example, is stored as its DID, and a value SetValue cannot accept throws instead of
        /// returning null.
        /// </summary>
        private static IntelliValue TryCastMeasure(IntelliValue source, IntelliValueType type)
        {
            IntelliValue result = null;
            object v = null;

            if (type == IntelliValueType.Tuple)
            {
                v = Prism.Runtime.Base.Tools.Collections.CreateList(source.ValueAsMeasure);
            }
            else if (type == IntelliValueType.Dimension)
            {
                v = ((IMemberExpression)source.ValueAsMeasure).ParentDimension;
            }
            else if (type == IntelliValueType.Datasource)
            {
                v = InformationSourceManagerDocument.GetManager().GetDataSource(source.ValueAsMeasure.ParentDataSource);
            }
            else if (type == IntelliValueType.String)
            {
                v = source.ValueAsMeasure.Caption;
            }

            if (v != null)
            {
                result = new IntelliValue(source.Environment, type, v, source.SourceId);
            }

            return result;
        }

        /// <summary>
        /// Performs the whole cast and discards the result, so it costs the same as TryCast,
        /// including the data source lookup and the construction of the new value.
        /// </summary>
        public static bool CanCastTo(IntelliValue source, IntelliValueType type)
        {
            IntelliValue result = null;
            return TryCast(source, type, out result);
        }

        /// <summary>
        /// Only Measure sources can be cast. Any other source yields false with a null result, even
        /// when the target type equals the source type.
        /// </summary>
        public static bool TryCast(IntelliValue source, IntelliValueType type, out IntelliValue result)
        {
            result = null;

            if (source.IsMeasure)
            {
                result = TryCastMeasure(source, type);
            }

            return result != null;
        }

        /// <summary>
        /// Throws IntelliValueCastException naming both the target and the source type when TryCast
        /// yields nothing.
        /// </summary>
        public static IntelliValue Cast(IntelliValue source, IntelliValueType type)
        {
            IntelliValue result = null;
            if (!TryCast(source, type, out result))
            {
                throw IntelliValueCastException.Generate(type, source.ValueType);
            }
            return result;
        }

        /// <summary>
        /// Tests whether a raw object fits a value type. Integer and Double both accept short, int,
        /// long, float and double, so 2.7 matches Integer and SetValue later truncates it to 2.
        /// Types without a case here, such as Measure, Dimension, Action and Collection, return
        /// false.
        /// </summary>
        public static bool IsMatching(IntelliValueType valueType, object v)
        {
            switch (valueType)
            {
                case IntelliValueType.Integer:
                    if (v is short || v is int || v is long || v is double || v is float)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.Double:
                    if (v is double || v is float || v is short || v is int || v is long)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.Boolean:
                    if (v is bool)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.IAnalyticalPanel:
                    if (v is IAnalyticalPanel)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.Tuple:
                    if (v is Prism.Libraries.QuestionComposition.Data.Sets.SetCollection)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.Datasource:
                    if (v is DataSourceDocument)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.String:
                    if (v is string)
                    {
                        return true;
                    }
                    break;
                case IntelliValueType.IWidget:
                    if (v is IWidget)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Same test as the IsDataBound property, usable without an instance: only Tuple counts as
        /// data bound.
        /// </summary>
        public static bool IsDataBoundValue(IntelliValueType valueType)
        {
            return valueType == IntelliValueType.Tuple;
        }

        /// <summary>
        /// The tests run in order, so a member that is both an IMeasure and a CalculatedMember is
        /// reported as IMeasure. A null member matches none and yields Void.
        /// </summary>
        public static IntelliMeasureType GetIntelliMeasureType(Prism.Libraries.QuestionComposition.Data.IMember m)
        {
            if (m is IMeasure)
            {
                return IntelliMeasureType.IMeasure;
            }
            else if (m is CalculatedMember)
            {
                return IntelliMeasureType.Calculated;
            }
            else if (m is IMember)
            {
                return IntelliMeasureType.IMember;
            }
            return IntelliMeasureType.Void;
        }
        #endregion

        #region XML Serialization
        /// <summary>
        /// The action writes its own XML inside the IntelliValue element, and DeserializeAction
        /// expects that markup as the next node after the element's start.
        /// </summary>
        void SerializeAction(string ssid, XmlTextWriter writer)
        {
            ValueAsAction.Serialize(ssid, writer);
        }

        /// <summary>
        /// The count attribute has to come before any child element because XmlWriter attributes
        /// can only follow a start tag. Each item then becomes a nested IntelliValue element; for
        /// example, three items write count="3" and three child elements.
        /// </summary>
        void SerializeCollection(string ssid, XmlTextWriter writer)
        {
            IEnumerable<IntelliValue> set = this.ValueAsCollection;
            writer.WriteAttributeString("count", set.Count().ToString());
            foreach (IntelliValue v in set)
            {
                v.Serialize(ssid, writer);
            }
        }

        /// <summary>
        /// Writes the numeric measure type plus the parent data source's Tag and Name as
        /// attributes, then hands the member to the writer class that matches its kind, along with
        /// a serialization context that the manager's SCMAP generates for it. A Void member gets
        /// only the attributes.
        /// </summary>
        void SerializeMeasure(string ssid, XmlTextWriter writer)
        {
            Prism.Libraries.QuestionComposition.Data.IMember m = ValueAsMeasure;

            IntelliMeasureType mt = GetIntelliMeasureType(m);
            writer.WriteAttributeString("measureType", ((int)mt).GetStringValue());
            // DeserializeMeasure passes this Tag back to GetDataSource as the document id, so the
            // two must keep matching.
            writer.WriteAttributeString("dsdid", m.ParentDataSource.Tag);
            writer.WriteAttributeString("dsname", m.ParentDataSource.Name);
            switch (mt)
            {
                case IntelliMeasureType.Calculated:
                    CalculatedMemberWriter mwC = new CalculatedMemberWriter();
                    mwC.Write(m, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(m), SerializationType.Xml);
                    break;
                case IntelliMeasureType.IMember:
                    MemberWriter mw = new MemberWriter();
                    mw.Write(m, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(m), SerializationType.Xml);
                    break;
                case IntelliMeasureType.IMeasure:
                    MeasureWriter miw = new MeasureWriter();
                    miw.Write(m, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(m), SerializationType.Xml);
                    break;
            }
        }

        /// <summary>
        /// Uses the same dsdid and dsname attributes as SerializeMeasure but no type attribute,
        /// since dimensions have a single writer.
        /// </summary>
        void SerializeDimension(string ssid, XmlTextWriter writer)
        {
            Prism.Libraries.QuestionComposition.Data.IDimension d = ValueAsDimension;
            writer.WriteAttributeString("dsdid", d.ParentDataSource.Tag);
            writer.WriteAttributeString("dsname", d.ParentDataSource.Name);
            DimensionWriter iw = new DimensionWriter();
            iw.Write(d, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(d), SerializationType.Xml);

        }

        /// <summary>
        /// Always writes the V2 format, which lets SetTools record sets from several data sources;
        /// the single-source legacy layout is only ever read.
        /// </summary>
        void SerializeTuple(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlIntelliDataValueV2, "1");
            SetTools.SerializeMultiDatasourceCollection(writer, ValueAsTuple, ssid);
        }

        /// <summary>
        /// DeserializeBoolean reads the attribute back with GetBoolValue, so the two helpers must
        /// agree on the text form.
        /// </summary>
        void SerializeBoolean(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, ValueAsBoolean.GetStringValue());
        }

        /// <summary>
        /// After SetValue the stored value is already the DID string, so ToString writes the id
        /// itself rather than a description of a widget object.
        /// </summary>
        void SerializeIWidget(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        void SerializeDatasource(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        void SerializeIAnalyticalPanel(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        /// <summary>
        /// SetValue never stores anything for IScopeHost, so a value of this type comes only from
        /// Deserialize, and this writes back the id read there.
        /// </summary>
        void SerializeIScopeHost(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        void SerializeISelectionWidget(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        void SerializeString(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        /// <summary>
        /// The number is written through ToString and read back through int.TryParse, both using
        /// the current culture.
        /// </summary>
        void SerializeInteger(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        /// <summary>
        /// Written and read back with the current culture; DeserializeDouble falls back to 0 if the
        /// text does not parse.
        /// </summary>
        void SerializeDouble(string ssid, XmlTextWriter writer)
        {
            writer.WriteAttributeString(_XmlValueAtt, _value.ToString());
        }

        /// <summary>
        /// The reader is still on the IntelliValue element, so Read moves onto the nested action
        /// markup before CreateAction consumes it.
        /// </summary>
        void DeserializeAction(string ssid, XmlTextReader reader)
        {
            reader.Read();
            _value = ActionBase.CreateAction(ssid, this.Environment, reader);
        }

        /// <summary>
        /// The count attribute is required, because int.Parse throws when it is missing. _value is
        /// set to the list before any child is read, so a failure partway through leaves a partly
        /// filled list. With a count of zero nothing is read here, and Deserialize's final Read
        /// moves past the element. Otherwise each child is built by the XML constructor in turn,
        /// and a last Read advances past the children.
        /// </summary>
        void DeserializeCollection(string ssid, XmlTextReader reader)
        {
            int c = int.Parse(reader.GetAttribute("count"));
            List<IntelliValue> list = new List<IntelliValue>();
            _value = list;
            if (c == 0)
                return;
            reader.Read();

            for (int i = 0; i < c; i++)
            {
                list.Add(new IntelliValue(Environment, ssid, reader));
            }

            reader.Read();
        }

        /// <summary>
        /// If the data source named by dsdid is not known, the failure is reported through Assert,
        /// the reader skips to the IntelliValue end element and _value stays null, and Deserialize
        /// still performs its final Read afterwards.
        /// </summary>
        void DeserializeMeasure(string ssid, XmlTextReader reader)
        {
            string dsdid = reader.GetAttribute("dsdid");
            string dsname = reader.GetAttribute("dsname");
            DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            if (doc == null)
            {
                ErrorReporting.Assert(false, _XmlRoot, "DeserializeMeasure", string.Format("Datasource '{0}', ID, '{1}', not found", dsname, dsdid));
                AbstractReader.ReadToSt(reader, _XmlRoot, XmlNodeType.EndElement);
                return;
            }
            // Assumes the value element carries measureType; an unknown number matches no case and
            // _value stays null.
            IntelliMeasureType mt = (IntelliMeasureType)(byte)reader.GetAttribute("measureType").GetIntValue();
            reader.Read();
            switch (mt)
            {
                case IntelliMeasureType.Calculated:
                    
                    // Each reader is bound to the found data source's connection session and to
                    // the data source name stored in the XML.
                    _value = new CalculatedMemberReader(doc.DataSource.ParentConnection.Session,dsname).Read(reader);
                    break;
                case IntelliMeasureType.IMember:
                    
                    _value = new MemberReader(doc.DataSource.ParentConnection.Session, dsname).Read(reader);
                    break;
                case IntelliMeasureType.IMeasure:
                    
                    _value = new MeasureReader(doc.DataSource.ParentConnection.Session, dsname).Read(reader);
                    break;
            }
        }

        /// <summary>
        /// Same recovery as DeserializeMeasure: an unknown data source is reported, the element is
        /// skipped and _value stays null.
        /// </summary>
        void DeserializeDimension(string ssid, XmlTextReader reader)
        {
            string dsdid = reader.GetAttribute("dsdid");
            string dsname = reader.GetAttribute("dsname");
            DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            if (doc == null)
            {
                ErrorReporting.Assert(false, _XmlRoot, "DeserializeDimension", string.Format("Datasource '{0}', ID, '{1}', not found", dsname, dsdid));
                AbstractReader.ReadToSt(reader, _XmlRoot, XmlNodeType.EndElement);
                return;
            }
            reader.Read();
            _value = new DimensionReader(doc.DataSource.ParentConnection.Session, dsname).Read(reader);
                    
        }

        /// <summary>
        /// Chooses the format by the V2 attribute. The legacy branch reads a single data source id
        /// and name plus a custom metadata flag, builds a fresh serialization context for that data
        /// source and reads an AssignableCollection from it. The V2 branch lets SetTools rebuild a
        /// collection that may span data sources.
        /// </summary>
        void DeserializeTuple(string ssid, XmlTextReader reader)
        {
            // MoveToAttribute leaves the reader where it was when the attribute is absent, so the
            // legacy branch can still read the element's other attributes.
            if (!reader.MoveToAttribute(_XmlIntelliDataValueV2))
            {
                string dsdid = reader.GetAttribute(_XmlDataSourceDIDAtt);
                string dsname = reader.GetAttribute(_XmlDataSourceNameAtt);
                // Only the exact text "1" sets the flag; a missing attribute means custom metadata
                // is shared.
                bool NonSharedCustomMetadata = reader.GetAttribute("NonSharedCustomMetadata") == "1";

                reader.Read();
                DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
                if (doc == null)
                {
                    ErrorReporting.Assert(false, _XmlRoot, "DeserializeTuple", string.Format("Datasource '{0}', ID, '{1}', not found", dsname, dsdid));
                    AbstractReader.ReadToSt(reader, _XmlRoot, XmlNodeType.EndElement);
                    return;
                }

                // The reader is built on the data source's parent UalSession, while the measure
                // and dimension readers use the connection session.
                AssignableCollectionReader collectionReader = new AssignableCollectionReader(doc.Parent.UalSession, dsname);
                SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GetNew(dsdid, true);
                context.IsSharingCustomMetadata = !NonSharedCustomMetadata;
                AssignableCollection mcol = (AssignableCollection)collectionReader.Read(reader,context);
                // Only the Set entries of the read collection are kept; anything else in it is
                // dropped.
                _value = new SetCollection(mcol.OfType<Set>());
            }
            else
            {
                reader.Read();
                _value = SetTools.DeserializeMultiDatasourceCollection(reader, ssid);
            }
        }

        /// <summary>
        /// Document references come back as DID strings; the ValueAs methods look up the live
        /// object only when asked.
        /// </summary>
        void DeserializeIWidget(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        void DeserializeDatasource(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        void DeserializeIAnalyticalPanel(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        void DeserializeIScopeHost(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        void DeserializeISelectionWidget(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        void DeserializeBoolean(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt).GetBoolValue();
        }

        void DeserializeString(string ssid, XmlTextReader reader)
        {
            _value = reader.GetAttribute(_XmlValueAtt);
        }

        /// <summary>
        /// TryParse sets v to 0 when the attribute is missing or is not an integer, so "abc" and
        /// "3.5" both load as 0.
        /// </summary>
        void DeserializeInteger(string ssid, XmlTextReader reader)
        {
            int v = 0;
            int.TryParse(reader.GetAttribute(_XmlValueAtt), out v);
            _value = v;
        }

        /// <summary>
        /// A missing or unparsable attribute loads as 0.0.
        /// </summary>
        void DeserializeDouble(string ssid, XmlTextReader reader)
        {
            double v = 0;
            double.TryParse(reader.GetAttribute(_XmlValueAtt), out v);
            _value = v;
        }


        /// <summary>
        /// A null writer throws. After the start element come the ValueType and SourceId attributes
        /// and then the per-type body. A type with no case here, such as Dynamic, writes only those
        /// two attributes. ssid is passed on to the helpers, and the action, collection and tuple
        /// writers use it.
        /// </summary>
        public void Serialize(string ssid, XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            writer.WriteStartElement(_XmlRoot);
            // The enum goes through byte to a decimal string, for example "3", which Deserialize
            // parses with int.Parse and casts back through byte.
            writer.WriteAttributeString(_XmlValueTypeAtt, ((byte)_valueType).ToString());
            // _sourceId is never null, because its initializer and the SourceId setter both map
            // null to the empty string, so the attribute is always written.
            writer.WriteAttributeString("SourceId", _sourceId);
            switch (_valueType)
            {
                case IntelliValueType.Boolean:
                    this.SerializeBoolean(ssid, writer);
                    break;
                case IntelliValueType.Double:
                    this.SerializeDouble(ssid, writer);
                    break;
                case IntelliValueType.Integer:
                    this.SerializeInteger(ssid, writer);
                    break;
                case IntelliValueType.String:
                    this.SerializeString(ssid, writer);
                    break;
                case IntelliValueType.Measure:
                    this.SerializeMeasure(ssid, writer);
                    break;
                case IntelliValueType.Dimension:
                    this.SerializeDimension(ssid, writer);
                    break;
                case IntelliValueType.IWidget:
                    this.SerializeIWidget(ssid, writer);
                    break;
                case IntelliValueType.Datasource:
                    this.SerializeDatasource(ssid, writer);
                    break;
                case IntelliValueType.ISelectionWidget:
                    this.SerializeISelectionWidget(ssid, writer);
                    break;
                case IntelliValueType.IAnalyticalPanel:
                    this.SerializeIAnalyticalPanel(ssid, writer);
                    break;
                case IntelliValueType.IScopeHost:
                    this.SerializeIScopeHost(ssid, writer);
                    break;
                case IntelliValueType.Action:
                    this.SerializeAction(ssid, writer);
                    break;
                case IntelliValueType.Tuple:
                    this.SerializeTuple(ssid, writer);
                    break;
                case IntelliValueType.Collection:
                    this.SerializeCollection(ssid, writer);
                    break;
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Requires the reader to be on an IntelliValue element and requires the ValueType
        /// attribute, since int.Parse throws without it. The value is assigned directly, not
        /// through SetValue, so it is neither type checked nor cloned. A type with no case here,
        /// such as Dynamic, keeps whatever _value held before. The final Read moves past the
        /// element so a caller can go on to the next sibling.
        /// </summary>
        public void Deserialize(string ssid, XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, _XmlRoot);
            _valueType = (IntelliValueType)(byte)int.Parse(reader.GetAttribute(_XmlValueTypeAtt));

            // Without a SourceId attribute the current id stays, which is the empty string on a
            // freshly constructed instance.
            if ( reader.MoveToAttribute("SourceId"))
            {
                _sourceId = reader.Value;
            }

            switch (_valueType)
            {
                case IntelliValueType.Boolean:
                    this.DeserializeBoolean(ssid, reader);
                    break;
                case IntelliValueType.Integer:
                    this.DeserializeInteger(ssid, reader);
                    break;
                case IntelliValueType.Double:
                    this.DeserializeDouble(ssid, reader);
                    break;
                case IntelliValueType.String:
                    this.DeserializeString(ssid, reader);
                    break;
                case IntelliValueType.Measure:
                    this.DeserializeMeasure(ssid, reader);
                    break;
                case IntelliValueType.Dimension:
                    this.DeserializeDimension(ssid, reader);
                    break;
                case IntelliValueType.IWidget:
                    this.DeserializeIWidget(ssid, reader);
                    break;
                case IntelliValueType.Datasource:
                    this.DeserializeDatasource(ssid, reader);
                    break;
                case IntelliValueType.ISelectionWidget:
                    this.DeserializeISelectionWidget(ssid, reader);
                    break;
                case IntelliValueType.IAnalyticalPanel:
                    this.DeserializeIAnalyticalPanel(ssid, reader);
                    break;
                case IntelliValueType.IScopeHost:
                    this.DeserializeIScopeHost(ssid, reader);
                    break;
                case IntelliValueType.Action:
                    this.DeserializeAction(ssid, reader);
                    break;
                case IntelliValueType.Tuple:
                    this.DeserializeTuple(ssid, reader);
                    break;
                case IntelliValueType.Collection:
                    this.DeserializeCollection(ssid, reader);
                    break;
            }

            reader.Read();
        }

        #endregion

        /// <summary>
        /// Delegates to the four-argument constructor with a null source id, so the id stays empty,
        /// and then runs SetValue a second time with the same arguments.
        /// </summary>
        public IntelliValue(Environment env, IntelliValueType valueType, object v)
            : this(env, valueType, v, null)
        {

            SetValue(valueType, null, v);
        }
        /// <summary>
        /// DID of the widget that produced the value, or empty. Each set of a tuple value carries
        /// it as its Owner, which is kept in step by GenerateTupleValue and the SourceId setter.
        /// </summary>
        string _sourceId = string.Empty;
        /// <summary>
        /// SetValue runs before the id is applied, so the sets of a tuple are first created with an
        /// empty Owner, and the SourceId setter then rewrites each set's Owner. A null sourceId
        /// skips the setter and leaves the id empty.
        /// </summary>
        public IntelliValue(Environment env, IntelliValueType valueType, object v, string sourceId)
        {            
            PrismNullArgumentException.VerifyNotNull(env, "env");
            this.Environment = env;
            SetValue(valueType, null, v);

            if (sourceId != null)
            {
                this.SourceId = sourceId;
            }

        }

        /// <summary>
        /// Uses the widget's current selection as the value; the other constructor does the null
        /// check on the widget.
        /// </summary>
        public IntelliValue(ISelectionWidget sourceWidget)
            : this(sourceWidget, sourceWidget.CurrentValue)
        {
        }

        /// <summary>
        /// The environment, the value type and the source id all come from the widget. Because the
        /// widget is passed to SetValue, a tuple selection that cannot be converted falls back to
        /// the widget's default all-members tuple.
        /// </summary>
        public IntelliValue(ISelectionWidget sourceWidget, object selection)
        {
            PrismNullArgumentException.VerifyNotNull(sourceWidget, "sourceWidget");
            this.Environment = sourceWidget.GetEnvironment();
            SetValue(sourceWidget.SelectionType, sourceWidget, selection);
        }

        /// <summary>
        /// Constructs an IntelliValue from an XML snippet.
        /// </summary>
        public IntelliValue(Environment env, string ssid, XmlTextReader reader)
        {
            // The whole value, including its type and source id, is read from the current element;
            // see Deserialize for what the reader must point at.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            this.Environment = env;
            Deserialize(ssid, reader);
        }


        /// <summary>
        /// Normalizes selection for valueType into _value and throws
        /// IntelliValueNotSupportedException if nothing could be stored. The exception names the
        /// selection's runtime type when selection was not null and the value type otherwise. For
        /// example, Boolean with the string "true" throws naming System.String, and Measure with
        /// null throws naming Measure.
        /// </summary>
        private void SetValue(IntelliValueType valueType, IWidget sourceWidget, object selection)
        {
            _valueType = valueType;

            if (sourceWidget != null)
            {
                _sourceId = sourceWidget.DID;
            }

            switch (_valueType)
            {
                case IntelliValueType.Boolean:

                    // A non-bool selection leaves _value null, which the checks at the end turn
                    // into an exception.
                    if (IsMatching(_valueType, selection))
                    {
                        _value = selection;
                    }
                    break;
                case IntelliValueType.Integer:
                    // Every accepted numeric type is cast to int, which truncates toward zero, so
                    // 2.7 becomes 2 and -2.7 becomes -2.
                    if (IsMatching(_valueType, selection))
                    {
                        if (selection is byte)
                        {
                            _value = (int)((byte)selection);
                        }
                        else if (selection is short)
                        {
                            _value = (int)((short)selection);
                        }
                        else if (selection is int)
                        {
                            _value = (int)selection;
                        }
                        else if (selection is long)
                        {
                            _value = (int)((long)selection);
                        }
                        else if (selection is float)
                        {
                            _value = (int)((float)selection);
                        }
                        else if (selection is double)
                        {
                            _value = (int)((double)selection);
                        }
                    }
                    break;
                case IntelliValueType.Double:
                    // Every accepted numeric type is widened to double, so an int 5 is stored as
                    // 5.0.
                    if (IsMatching(_valueType, selection))
                    {
                        if (selection is byte)
                        {
                            _value = (double)((byte)selection);
                        }
                        else if (selection is short)
                        {
                            _value = (double)((short)selection);
                        }
                        else if (selection is int)
                        {
                            _value = (double)((int)selection);
                        }
                        else if (selection is long)
                        {
                            _value = (double)((long)selection);
                        }
                        else if (selection is float)
                        {
                            _value = (double)((float)selection);
                        }
                        else if (selection is double)
                        {
                            _value = (double)selection;
                        }

                    }
                    break;
                case IntelliValueType.IWidget:
                    // Accepts either the widget itself, which is stored as its DID, or a DID
                    // string that is already known.
                    if (selection is IWidget)
                    {
                        _value = (selection as IWidget).DID;
                    }
                    else if (selection is string)
                    {
                        _value = (string)selection;
                    }
                    break;
                case IntelliValueType.Datasource:
                    if (selection is DataSourceDocument)
                    {
                        _value = (selection as DataSourceDocument).DID;
                    }
                    else if (selection is string)
                    {
                        _value = (string)selection;
                    }
                    break;
                case IntelliValueType.IAnalyticalPanel:
                    if (selection is IAnalyticalPanel)
                    {
                        _value = (selection as IAnalyticalPanel).DID;
                    }
                    else if (selection is string)
                    {
                        _value = (string)selection;
                    }
                    break;

                case IntelliValueType.String:
                    // A null selection becomes the empty string, so a String value can always be
                    // built from null.
                    if (selection == null)
                    {
                        selection = string.Empty;
                    }
                    if (IsMatching(_valueType, selection))
                    {
                        _value = selection;
                    }
                    break;
                // Branches are tried in order: Set, ISlicer wrapped in a new Set, a sequence of
                // members grouped by CreateGroups, a sequence of sets, and an assignable
                // enumerator's IMember items. An object that fits several is handled by the first
                // that matches. If none applies, the default tuple of sourceWidget is used, and
                // without a selection widget the value stays null and the exception below is
                // thrown.
                case IntelliValueType.Tuple:

                    SetCollection tcol = null;

                    if (selection is Set)
                    {
                        tcol = GenerateTupleValue(selection as Set);
                    }
                    else if (selection is ISlicer)
                    {
                        tcol = GenerateTupleValue(new Set(selection as ISlicer));
                    }
                    else if (selection is IEnumerable<IMember>)
                    {
                        tcol = GenerateTupleValue(selection as IEnumerable<IMember>);
                    }
                    else if (selection is IEnumerable<Set>)
                    {
                        tcol = GenerateTupleValue(selection as IEnumerable<Set>);
                    }
                    else if (selection is IAssignableEnumerator)
                    {
                        tcol = GenerateTupleValue((selection as IAssignableEnumerator).OfType<IMember>());
                    }

                    if (tcol == null)
                    {
                        tcol = GenerateDefaultTuple(sourceWidget as ISelectionWidget);
                    }

                    _value = tcol;

                    break;

                case IntelliValueType.ISelectionWidget:
                    if (selection is ISelectionWidget)
                    {
                        _value = (selection as ISelectionWidget).DID;
                    }
                    else if (selection is string)
                    {
                        _value = (string)selection;
                    }
                    break;


                // These types keep the object by reference through an as cast, so an object of the
                // wrong type gives null and the exception below.
                case IntelliValueType.Measure:
                    _value = selection as IMember;
                    break;
                case IntelliValueType.Action:
                    _value = selection as ActionBase;
                    break;
                case IntelliValueType.Dimension:
                    _value = selection as IDimension;
                    break;
                case IntelliValueType.Collection:
                    _value = selection as IEnumerable<IntelliValue>;
                    break;
                // Dynamic stores any object unchanged, but a null selection still ends in the
                // exception below.
                case IntelliValueType.Dynamic:
                    _value = selection;
                    break;
                // Nothing is stored for IScopeHost, so building one through a value constructor
                // always ends in the exception below.
                case IntelliValueType.IScopeHost:
                    break;
            }


            // Reached whenever no case produced a value, whether from a type mismatch, an
            // unsupported type or a null selection.
            if (_value == null && selection != null)
            {
                throw IntelliValueNotSupportedException.Generate(selection.GetType());
            }
            else if (_value == null)
            {
                throw new IntelliValueNotSupportedException("Error creating IntelliValue from value type: " + _valueType.ToString());
            }
        }



        /// <summary>
        /// Builds an all-members set for each non-measure dimension the widget works on. An
        /// IWidgetV2 takes its dimensions from the SetItems of its non-background panels, excluding
        /// measure items; any other widget takes them from its selection-panel dimensions. A null
        /// widget yields null, while a widget with no eligible dimensions yields an empty
        /// SetCollection, which SetValue accepts because it is not null.
        /// </summary>
        private SetCollection GenerateDefaultTuple(ISelectionWidget widget)
        {
            if (widget == null)
                return null;
            List<Set> sets = new List<Set>();
            DimensionDictionary Defaultdims = widget.GetDimensions((PanelType.Selection));
            // A null dictionary is replaced with an empty one so the loop below simply runs zero
            // times.
            if (Defaultdims == null)
            {
                Defaultdims = new DimensionDictionary();
            }

            if (widget is IWidgetV2)
            {
                foreach (var item in (widget as IWidgetV2).Data.Panels.EnumerateNonBackground().SelectMany(panel => panel.Items.OfType<SetItem>()).Where(sitem => !sitem.IsMeasures))
                {
                    sets.Add(item.Dimensionality.CreateAllMembersSet());
                }
            }
            else
            {
                foreach (IDimension dim in Defaultdims)
                {
                    if (dim.DimensionType != DimensionTypes.Measure)
                    {
                        sets.Add(dim.CreateAllMembersSet());
                    }
                }
            }
            

            return GenerateTupleValue(sets);
        }



        /// <summary>
        /// Groups the members into sets with CreateGroups before the common cloning step; a null
        /// sequence yields null so SetValue can try its fallback.
        /// </summary>
        private SetCollection GenerateTupleValue(IEnumerable<IMember> members)
        {
            if (members == null)
                return null;
            return GenerateTupleValue(members.CreateGroups(true));
        }

        /// <summary>
        /// Wraps a single set in a collection so it goes through the same cloning step as a
        /// sequence.
        /// </summary>
        private SetCollection GenerateTupleValue(Set s)
        {
            if (s == null)
                return null;
            return GenerateTupleValue(new SetCollection(new Set[] { s }));
        }

        /// <summary>
        /// Each input set is deep cloned, so the caller's sets are never changed here. A set with
        /// no Dimensionality is skipped, so an input made only of such sets yields an empty
        /// collection. Group sets are marked as custom groups, and a blank caption is filled from
        /// the slicer's initial title on both the set and its slicer. Owner is set to the current
        /// _sourceId, which is the widget DID in the widget constructors and empty in the others
        /// until the SourceId setter runs. The clone's members are then cleared.
        /// </summary>
        private SetCollection GenerateTupleValue(IEnumerable<Set> sets)
        {
            if (sets == null)
                return null;
            SetCollection col = new SetCollection();
            foreach (var set in sets)
            {
                if (set.Dimensionality == null)
                    continue;

                Set Nset = set.DeepClone();
                if (Nset.IsGroup)
                    Nset.IsCustomGroup = true;
                if (string.IsNullOrEmpty(Nset.Caption))
                    Nset.Caption = Nset.Slicer.Caption = Nset.Slicer.GetSlicerInitTitle();

                Nset.Owner = _sourceId;
                Nset.ClearMembers();
                col.Add(Nset);
            }

            return col;
        }



        /// <summary>
        /// Each accessor uses an as cast, so a value of another type yields null instead of
        /// throwing.
        /// </summary>
        public SetCollection ValueAsTuple
        {
            get
            {
                return _value as SetCollection;
            }
        }

        /// <summary>
        /// Returns false both for a stored false and for any value that is not a bool.
        /// </summary>
        public bool ValueAsBoolean
        {
            get
            {
                if (_value == null || !(_value is bool))
                    return false;
                return (bool)_value;
            }
        }

        /// <summary>
        /// Returns the empty string for a null value but null for a non-string value such as an
        /// int.
        /// </summary>
        public string ValueAsString
        {
            get
            {
                if (_value == null)
                    return String.Empty;
                return _value as string;
            }
        }

        /// <summary>
        /// int.MinValue stands for a missing value. The unboxing cast is direct, so a stored
        /// double, for example, throws InvalidCastException.
        /// </summary>
        public int ValueAsInteger
        {
            get
            {
                if (_value == null)
                    return int.MinValue;
                return (int)_value;
            }
        }

        /// <summary>
        /// double.MinValue stands for a missing value; a stored int is not converted and throws on
        /// unboxing.
        /// </summary>
        public double ValueAsDouble
        {
            get
            {
                if (_value == null)
                    return double.MinValue;
                return (double)_value;
            }
        }

        /// <summary>
        /// Gives the DID string stored for the document-reference types.
        /// </summary>
        public string ValueAsDID
        {
            get
            {
                return _value as string;
            }
        }

        public ActionBase ValueAsAction
        {
            get
            {
                return _value as ActionBase;
            }
        }

        public IMember ValueAsMeasure
        {
            get
            {
                return _value as IMember;
            }
        }

        public IDimension ValueAsDimension
        {
            get
            {
                return _value as IDimension;
            }
        }

        public IEnumerable<IntelliValue> ValueAsCollection
        {
            get
            {
                return _value as IEnumerable<IntelliValue>;
            }
        }



        /// <summary>
        /// Looks the DID up in the manager on every call. When allowNull is false, an unknown id
        /// throws DocumentNotFoundException; otherwise null is returned.
        /// </summary>
        public DataSourceDocument ValueAsDatasource(bool allowNull)
        {
            var ds = InformationSourceManagerDocument.GetManager().GetDataSource(_value as string);

            if (!allowNull && ds == null)
            {
                throw new DocumentNotFoundException((string)_value);
            }
            return ds;
        }

        /// <summary>
        /// A null env returns null or throws depending on allowNull. The DID is looked up in
        /// env.RDT, and a document that exists but is not an IWidget counts as not found.
        /// </summary>
        public IWidget ValueAsIWidget(Environment env, bool allowNull)
        {
            if (env == null)
            {
                if (allowNull)
                    return null;
                else
                    throw PrismNullArgumentException.Generate("env");
            }
            var widget = env.RDT.FindDocument((string)_value) as IWidget;

            if (!allowNull && widget == null)
            {
                throw new DocumentNotFoundException((string)_value);
            }
            return widget;


        }

        /// <summary>
        /// Same rules as ValueAsIWidget, but the document must implement ISelectionWidget.
        /// </summary>
        public ISelectionWidget ValueAsISelectionWidget(Environment env, bool allowNull)
        {
            if (env == null)
            {
                if (allowNull)
                    return null;
                else
                    throw PrismNullArgumentException.Generate("env");
            }
            ISelectionWidget widget = env.RDT.FindDocument((string)_value) as ISelectionWidget;

            if (!allowNull && widget == null)
            {
                throw new DocumentNotFoundException((string)_value);
            }
            return widget;
        }

        /// <summary>
        /// A null env always throws here. A missing document, or one of another type, returns null.
        /// </summary>
        public IScopeHost ValueAsIScopeHost(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            return env.RDT.FindDocument((string)_value) as IScopeHost;
        }

        /// <summary>
        /// A null env always throws. A missing document, or one that is not an IAnalyticalPanel,
        /// returns null.
        /// </summary>
        public IAnalyticalPanel ValueAsIAnalyticalPanel(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            var panel = env.RDT.FindDocument((string)_value) as IAnalyticalPanel;
            return panel;
        }

        public string SourceId
        {
            get
            {
                return _sourceId;
            }
            // Maps null to the empty string and rewrites the Owner of every set in a tuple value
            // before storing the id, so the sets and the value always agree.
            internal set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                if (ValueAsTuple != null)
                {
                    foreach (Set s in ValueAsTuple)
                    {
                        s.Owner = value;
                    }
                }

                _sourceId = value;
            }
        }

        /// <summary>
        /// True once a non-empty id was set through a widget constructor, the SourceId setter or
        /// the SourceId attribute in XML.
        /// </summary>
        public bool IsSourceDefined
        {
            get
            {
                return !string.IsNullOrEmpty(_sourceId);
            }
        }

        public bool IsTuple
        {
            get
            {
                return _valueType == IntelliValueType.Tuple;
            }
        }

        public bool IsAction
        {
            get
            {
                return _valueType == IntelliValueType.Action;
            }
        }

        /// <summary>
        /// Only Collection values hold nested IntelliValues; Resolve and GetValues flatten them.
        /// </summary>
        public bool IsMultiValue
        {
            get
            {
                return _valueType == IntelliValueType.Collection;
            }
        }

        public bool IsMeasure
        {
            get
            {
                return _valueType == IntelliValueType.Measure;
            }
        }

        /// <summary>
        /// Same test as IsTuple and IsDataBoundValue; TryMigrate uses it to decide whether there is
        /// anything to move.
        /// </summary>
        public bool IsDataBound
        {
            get
            {
                return _valueType == IntelliValueType.Tuple;
            }
        }

        /// <summary>
        /// The raw stored value, so document types give their DID string; GetValue turns the DID
        /// into the live object.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Set only in the constructors. Clone without arguments and DeserializeAction use it.
        /// </summary>
        public Environment Environment
        {
            get;
            private set;
        }


        public IntelliValueType ValueType
        {
            get
            {
                return _valueType;
            }
        }

        /// <summary>
        /// Flattens the value into concrete values. A collection resolves each item recursively and
        /// drops null entries, lazily, so the work happens when the result is enumerated. A
        /// selection widget found in env is replaced by whatever its current value resolves to, and
        /// a missing widget or empty selection yields an empty list. An action is executed on every
        /// call. Any other type yields a list holding only this value. For example, a collection of
        /// Integer 3 and a selection widget whose current value is String "x" resolves to those two
        /// values.
        /// </summary>
        public IEnumerable<IntelliValue> Resolve(Environment env)
        {
            if (IsMultiValue)
            {
                return ValueAsCollection.SelectMany(i => i.Resolve(env)).Where(ivalue => ivalue != null);
            }
            else if (ValueType == IntelliValueType.ISelectionWidget)
            {
                ISelectionWidget widget = ValueAsISelectionWidget(env, true);
                if (widget == null)
                {
                    return new List<IntelliValue>(0); ;
                }

                IntelliValue value = widget.CurrentValue;
                if (value == null)
                {
                    return new List<IntelliValue>(0); ;
                }

                return value.Resolve(env);
            }
            else if (ValueType == IntelliValueType.Action)
            {
                // Executing the action can have side effects, and they repeat each time Resolve is
                // called.
                ActionResult result = ValueAsAction.Execute();
                if (result == null)
                {
                    return new List<IntelliValue>(0); ;
                }
                if (result.SuccessfullyExecuted == false)
                {
                    // A failed action throws, with its message taken from the result value's
                    // string.
                    throw new ActionExcecutionException(result.Result.ValueAsString);
                }
                if (result.Result == null)
                {
                    return new List<IntelliValue>(0); ;
                }
                return result.Result.Resolve(env);
            }
            else
            {
                // Plain values resolve to themselves, so the result holds this instance, not a
                // copy.
                return Prism.Runtime.Base.Tools.Collections.CreateList(this);
            }
        }

        /// <summary>
        /// Turns stored DIDs into live objects. IWidget and Datasource return null when the
        /// document is not found, while IAnalyticalPanel and IScopeHost throw on a null env.
        /// ISelectionWidget is not in this list, so it comes back as its DID string; Resolve is
        /// what follows selection widgets.
        /// </summary>
        public object GetValue(Environment env)
        {
            if (ValueType == IntelliValueType.IWidget)
            {
                return ValueAsIWidget(env, true);
            }
            else if (ValueType == IntelliValueType.Datasource)
            {
                return ValueAsDatasource(true);
            }
            else if (ValueType == IntelliValueType.IAnalyticalPanel)
            {
                return ValueAsIAnalyticalPanel(env);
            }
            else if (ValueType == IntelliValueType.IScopeHost)
            {
                return ValueAsIScopeHost(env);
            }
            else
            {
                return Value;
            }
        }

        /// <summary>
        /// Resolves the value and collects GetValue of each result, skipping nulls. If a result
        /// itself yields a sequence of IntelliValues, for example a Dynamic value holding one, that
        /// sequence is resolved and added item by item. Null results of GetValue on those inner
        /// items are not filtered out.
        /// </summary>
        public IEnumerable<object> GetValues(Environment env)
        {
            List<object> values = new List<object>();
            object v;
            foreach (IntelliValue val in Resolve(env))
            {
                v = val.GetValue(env);
                if (v != null)
                {
                    if (v is IEnumerable<IntelliValue>)
                    {
                        values.AddRange((v as IEnumerable<IntelliValue>).SelectMany(i => i.Resolve(env)).Where(v1 => v1 != null).Select(v2 => v2.GetValue(env)));
                    }
                    else
                    {
                        values.Add(v);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Keeps the original environment; see the overload for how deep the copy goes.
        /// </summary>
        public IntelliValue Clone()
        {
            return Clone(Environment);
        }

        /// <summary>
        /// A Tuple gets a new collection with each set deep cloned, so edits to the clone's sets
        /// leave the original alone. Every other type shares the same _value reference, such as the
        /// same ActionBase or list instance. The new instance goes through the four-argument
        /// constructor, so SetValue normalizes the copy and the source id is carried over.
        /// </summary>
        public IntelliValue Clone(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            object v = null;
            if (_valueType == IntelliValueType.Tuple)
            {
                SetCollection scol = ValueAsTuple;
                SetCollection c = new SetCollection(scol.Count);
                for (int i = 0; i < scol.Count; i++)
                {
                    c.Add(scol[i].DeepClone() as Set);
                }
                v = c;
            }
            else
            {
                v = _value;
            }

            return new IntelliValue(env, _valueType, v,_sourceId);
        }

        /// <summary>
        /// Datasource ID of all Sets if Tuple Type or Datasource ID of value if Datasource
        /// Else the Empty String is Returned
        /// </summary>
        public string DatasourceId
        {
            // A tuple reports its collection's DataSourceDID and a Datasource value its stored
            // DID; TryMigrate compares this with the target document.
            get
            {
                if (_valueType == IntelliValueType.Tuple)
                {
                    return ValueAsTuple.DataSourceDID;
                }
                else if (_valueType == IntelliValueType.Datasource)
                {
                    return _value as string;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// A new dictionary on each call, filled only for tuples, so other types give an empty one.
        /// </summary>
        public DimensionDictionary Dimensions
        {

            get
            {
                DimensionDictionary dict = new DimensionDictionary();
                if (_valueType == IntelliValueType.Tuple)
                {
                    dict.Add(ValueAsTuple.Dimensions);
                }

                return dict;
            }
        }


        /// <summary>
        /// Always returns a clone, and changes it only for a tuple that is not already on dsdoc.
        /// Sets without Dimensionality or on a measure dimension are dropped. Each remaining set is
        /// rebuilt on the target data source: from cached last-level members for whole-dimension
        /// sets, otherwise through its slicer or its members. A set that cannot be rebuilt is
        /// dropped with a message box, and any exception is reported and drops that set. Captions
        /// are kept.
        /// </summary>
        public IntelliValue TryMigrate(DataSourceDocument dsdoc)
        {
            IntelliValue value = Clone();

            if (!IsDataBound)
            {
                return value;
            }

            if (dsdoc == null)
            {
                return value;
            }

            if (dsdoc.DID == DatasourceId)
            {
                return value;
            }

            Set s;
            Set ns ;
            string caption;

            SetCollection sets = value.ValueAsTuple;
            // There is no increment in the loop header: a removal keeps i on the next set, and
            // only a successful insert advances it. For example, with sets A (measure), B
            // (migratable) and C (not migratable), A is removed at 0, B' is inserted at 0 and i
            // becomes 1, then C is removed, leaving B' alone.
            for (int i = 0; i < sets.Count; )
            {
                if (sets[i].Dimensionality == null)
                {
                    sets.RemoveAt(i);
                    continue;
                }
                if (sets[i].Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    sets.RemoveAt(i);
                    continue;
                }
                s = sets[i];

                ns = null;
                caption = s.Caption;
                try
                {
                    if (sets[i].IsDimension)
                    {
                        //Set is Whole Dimension.  But we have to double check that the keys are valid
                        if (sets[i].Dimensionality.LastLevel.HasCachedMembers)
                        {
                            //the keys are cached, so the simplest thing to do is to convert to a member slicer wtih the newer keys ;)
                            MemberSlicer newslicer = new MemberSlicer();
                            ((SlicerBase)newslicer).Parameters[0].Assign(sets[i].Dimensionality.LastLevel.Members);
                            ns = new Set(((SlicerBase)newslicer).ChangeDataSource(dsdoc.DataSource), caption);
                        }
                        else
                        {
                            //We don't have cached keys, we should just try using the slicer they have.
                            //It may still be valid,if not, there is no way we can tell.
                            ns = new Set(s.Slicer.ChangeDataSource(dsdoc.DataSource), caption);
                        }

                    }
                    else if (sets[i].Slicer.CanChangeDataSource)
                    {
                        ns = new Set(s.Slicer.ChangeDataSource(dsdoc.DataSource), caption);
                    }
                    else if (sets[i].HasMembers)
                    {
                        // The set's members are treated as a slicer so they can be moved to the
                        // target data source.
                        ns = new Set(((SlicerBase)s.Members).ChangeDataSource(dsdoc.DataSource), caption);
                    }
                    else
                    {
                        //cannot do any type of migration	                    
                        MessageBox.Show(caption + " cannot be used and will be ignored. Please let us know if you think this feature is important.", "Invalid Operation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    //Remove the Incorrect Information
                    sets.RemoveAt(i);
                    // The old set has already been removed, so a new set that fails the check
                    // below is lost and only reported.
                    if (ns != null)
                    {
                        // A rebuilt set that does not point at the target data source is reported
                        // and left out rather than inserted.
                        if (ns.ParentDataSource != dsdoc.DataSource)
                        {
                            ErrorReporting.Assert(false, IntelliValue._XmlRoot, "TryMigrate", "Could not migrate " + s.Slicer.GetType().Name);
                        }
                        else
                        {

                            // Restores the original caption on both the set and its slicer, since
                            // rebuilding may give the slicer a different title.
                            ns.Caption = ns.Slicer.Caption = caption;
                            sets.Insert(i, ns);
                            i++;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is reported wrapped in PrismExceptionWrap and the set at i is
                    // dropped so the loop can go on.
                    ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "IntelliValue.TryMigrate"));
                    sets.RemoveAt(i);

                }

            }

            return value;
        }

        /// <summary>
        /// Performs a Hashcod based on Value
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the stored value only, matching Equals: values with equal
            // payloads hash alike whatever their type tag. A null value hashes to -1.
            if (_value == null)
            {
                return -1;
            }

            return _value.GetHashCode();
        }

        /// <summary>
        /// Equates this to another object, works if the other instance is an IntelliValue or if
        /// they share the same referenced object
        /// </summary>
        public override bool Equals(object obj)
        {
            // An IntelliValue argument is compared by its payload and any other object directly,
            // so a widget value equals another value with the same DID and also equals the DID
            // string itself. The reverse call on the string returns false. An Integer 1 does not
            // equal a Double 1.0, because int.Equals rejects a boxed double.
            if (obj is IntelliValue)
            {
                obj = (obj as IntelliValue).Value;
            }
            if (_value == null)
            {
                return obj == null;
            }
            return _value.Equals(obj);
        }
    }
}
