/*
 * Holds one named, typed parameter of a parameterized host together with its current list of
 * values, and reports value changes to that host. Values enter through Assign, Append or XML
 * deserialization and leave through Remove or Clear. Mutating calls notify the host through
 * TriggerParameterValueAdded or TriggerParameterValueRemoved unless the host is updating
 * parameters or notifications are suspended. Serialize writes the XML layout that the reader
 * constructor reads back, and that constructor also accepts older layouts. IsValidIntelliValueType
 * decides whether a value's type fits the parameter, looking inside selector widgets, actions and
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.IntelliAppServices.Query;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.IntelliAppServices.Parameters
{
    public class IntelliParameter
    {
        
        #region FIELDS

        public const string _XmlRoot = "IntelliParameter";
        public const string _XmlDataNode = "Data";

        private const string _XmlLinksNode = "Links";
        private const string _XmlGuidAtt = "Guid";
        private const string _XmlLinkAtt = "L";
        /// <summary>
        /// Older serialized parameters use this attribute instead of Key. When it is present, the
        /// XML constructor takes the key from it and does not read Caption.
        /// </summary>
        private const string _XmlNameOLDOLDAtt = "Name";
        private const string _XmlKeyAtt = "Key";
        private const string _XmlCaptionAtt = "Caption";
        private const string _XmlDescriptionAtt = "Desc";
        private const string _XmlIsRequiredAtt = "Required";
        private const string _XmlIsMultiValueAtt = "MultiValue";
        private const string _XmlValueTypeAtt = "ValueType";
        private const string _XmlSupportWidgetInputAtt = "SupportWidgetInput";


        private Environment _env;
        /// <summary>
        /// Current values, in insertion order. Each constructor creates this list empty before
        /// anything is added.
        /// </summary>
        private IntelliValues _data;
        private bool _suspendNotifications; //if set notifications will not be issued.
        /// <summary>
        /// Identity written to and read from the Guid attribute. A new one is generated for
        /// parameters built in code and for XML that lacks the attribute, so a stored value
        /// survives a save-and-load round trip.
        /// </summary>
        private string _guid;
        #endregion FIELDS

        /// <summary>
        /// Builds a parameter from a class-level declaration, copying its key, caption,
        /// description, type and flags.
        /// </summary>
        internal IntelliParameter(Environment env, IIntelliParameterized host, DeclareParameterAttribute source)
            : this(env, host, source.Key, source.Caption, source.Description, source.ValueType, source.IsRequired, source.IsMultiValue)
        { }

        public IntelliParameter(Environment env, IIntelliParameterized host, 
            string key, string caption, string description, IntelliValueType valueType, 
            bool isRequired, bool isMultiValue)
        {
            // The key must be non-empty because the parameter collections index parameters by it.
            // A null description is stored as an empty string.
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _data = new IntelliValues();
            
            if (description == null)
                description = string.Empty;
            _guid = Guid.NewGuid().ToString();

            Environment = env;
            Host = host;
            Key = key;
            Caption = caption;
            Description = description;

            IsRequired = isRequired;
            IsMultiValue = isMultiValue;
            ValueType = valueType;
        }

        /// <summary>
        /// Reads a parameter whose reader is positioned on its start element, and leaves the reader
        /// past the element's end so that a caller can loop over sibling parameters. The ssid is
        /// passed through to the value list's deserializer.
        /// </summary>
        public IntelliParameter(string ssid, Environment env, IIntelliParameterized host, XmlTextReader reader)
        {
            if (env == null)
                throw Exceptions.NullReference("env");
            if (host == null)
                throw Exceptions.NullReference("host");
            if (reader == null)
                throw Exceptions.NullReference("reader");
            if (!reader.Name.Equals(_XmlRoot))
                throw DeserializationException.Generate(reader.Name, _XmlRoot);

            Environment = env;
            Host = host;
            _data = new IntelliValues();

            // Old layout with only a Name attribute. Caption stays unset and falls back to Key
            // just below, so Name="Region" gives both Key and Caption the value "Region".
            if(reader.MoveToAttribute(_XmlNameOLDOLDAtt))
            {
                Key = reader.GetAttribute(_XmlNameOLDOLDAtt);
            }
            else
            {
                Key = reader.GetAttribute(_XmlKeyAtt);
                Caption = reader.GetAttribute(_XmlCaptionAtt);
            }

            if(string.IsNullOrEmpty(Caption))
                Caption = Key;

            
            Description = reader.GetAttribute(_XmlDescriptionAtt);
            // ValueType is stored as the enum's byte value written as text, and int.Parse throws
            // when the attribute is missing or not numeric. The multi-value and required flags are
            // true only for the exact text "1".
            ValueType = (IntelliValueType)(byte)(int.Parse(reader.GetAttribute(_XmlValueTypeAtt)));
            IsMultiValue = reader.GetAttribute(_XmlIsMultiValueAtt) == "1";
            IsRequired = reader.GetAttribute(_XmlIsRequiredAtt) == "1";

            if (reader.MoveToAttribute(_XmlGuidAtt))
            {
                _guid = reader.Value;
            }
            else
            {
                _guid = Guid.NewGuid().ToString();
            }

            // Moves from the parameter's start element to the next node, normally the Data element
            // written by Serialize.
            reader.Read();

            // An empty Data element carries no values. Otherwise the reader steps inside it and
            // handles a legacy Links element, an IntelliValues list, or both. Each attribute of a
            // Links element becomes a CIID value.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                //NOTE: Migration code.
                if(reader.Name.Equals(_XmlLinksNode))
                {
                    while(reader.MoveToNextAttribute())
                    {
                        _data.Add(new IntelliValue(env, IntelliValueType.CIID, reader.Value));
                    }

                    reader.Read();
                }

                //NOTE: Old migration code

                if(reader.Name.Equals(IntelliValues._XmlRoot))
                {
                    _data.Deserialize(env, ssid, reader);
                }
            }

            // These two reads step past the Data end tag and the parameter end tag. With an empty
            // Data element they step past that element and the parameter end tag instead.
            reader.Read();   //cause eof
            reader.Read();   //cause eof
        }

        private void VerifyDataboundCorrectness(DimensionDictionary newDims)
        { }


        /// <summary>
        /// Stores a value with no type check, no single-value rule and no notification; Append and
        /// Assign add those steps around it.
        /// </summary>
        protected void AppendCore(IntelliValue v)
        {
            if (IsDataBound && v.IsDataBound)
            {
                VerifyDataboundCorrectness(v.Dimensions);
            }
            
            _data.Add(v);
        }

        /// <summary>
        /// True only when the list exists and holds no values. Clear uses it to skip both the work
        /// and the notification when nothing is stored.
        /// </summary>
        public bool IsEmpty
        {
            get { return _data != null && _data.Count == 0 ; }
        }
        
        public bool IsValid
        {
            get { return IsRequired || !_data.IsEmpty || true; }
        }
        
        

        public IIntelliParameterized Host
        {
            get;
            private set;
        }

        public bool IsMultiValue
        {
            get;
            private set;
        }

        public string Key
        {
            get;
            private set;
        }

        public Environment Environment
        {
            get;
            private set;
        }

        public string Caption
        {
            get;
            private set;
        }
        
        public string Description
        {
            get;
            private set;
        }

        public bool IsRequired
        {
            get;
            private set;
        }
        
        public IntelliValueType ValueType
        {
            get;
            private set;
        }
        

        /// <summary>
        /// A parameter that is not data-bound gives an empty dictionary. A bound parameter merges
        /// the dimensions of each resolved value, so the result reflects the values held at the
        /// time of the call.
        /// </summary>
        public DimensionDictionary Dimensions
        {
            get
            {
                if (!IsDataBound)
                    return new DimensionDictionary(0);
                
                DimensionDictionary dICs = new DimensionDictionary();

                foreach (IntelliValue v in ResolvedValues)
                {
                    dICs.Add(v.Dimensions);    
                }
                
                return dICs;
            }
        }

        /// <summary>
        /// Returns true if the parameter support is Tuple.
        /// </summary>
        /// <remarks>
        /// A ResultSet is also defined by Tuple type so it is non distinctive at this respect.
        /// </remarks>
        public bool IsDataBound
        {
            get { return ValueType == IntelliValueType.Tuple; }
        }


        //NOTE: This function does not check the validity of reassigning this parameter from source, caller is responsible.
        public void Assign(IntelliParameter source)
        {
            
            // Replaces this parameter's values with copies of the source's. The old values are
            // first removed with a non-silent removal notification. An empty source leaves this
            // parameter empty, with no added notification.
            Clear(false);
            
            if (source.IsEmpty)
                return;

            IntelliValue v;


            List<IntelliValue> list = new List<IntelliValue>(source._data.Count);

            foreach (IntelliValue iv in source._data)
            {
                // Each value is cloned rather than shared. The clones go through AppendCore, so
                // Append's type check and single-value rule are not applied here.
                v = iv.Clone();

                list.Add(v);
                AppendCore(v);
            }

            // One added notification carries the whole copied list rather than one notification
            // per value.
            if(!Host.IsUpdatingParameters && !_suspendNotifications)
                Host.TriggerParameterValueAdded(this, new IntelliValues(list));
        }

        /// <summary>
        /// Clears with a non-silent removal notification, then goes through Append, so the value is
        /// type-checked and announced.
        /// </summary>
        public void Assign(IntelliValue v)
        {
            Clear(false);

            Append(v);
        }

        
        public void Append(IntelliValue v)
        {
            PrismNullArgumentException.VerifyNotNull(v, "v");
            UnexpectedIntelliValueException.ThrowIfInvalid(this, v);

            // A single-value parameter replaces its current value. The old value is cleared
            // directly, so the host receives only the added notification and no removal.
            if (!IsMultiValue && !_data.IsEmpty)
                _data.Clear();

            AppendCore(v);

            if(!Host.IsUpdatingParameters && !_suspendNotifications)
                Host.TriggerParameterValueAdded(this, new IntelliValues(v));
        }

        /// <summary>
        /// Returns whether the value was found and removed. The host hears of a removal only when
        /// it succeeds, and silent is forwarded to it unchanged.
        /// </summary>
        public bool Remove(IntelliValue v, bool silent)
        {
            PrismNullArgumentException.VerifyNotNull(v, "v");

            bool isSuccess = _data.Remove(v);

            if(!Host.IsUpdatingParameters && !_suspendNotifications)
                if(isSuccess)         
                    Host.TriggerParameterValueRemoved(this, new IntelliValues(v), silent);

            return isSuccess;
        }

        public void Clear(bool silent)
        {
            if (IsEmpty)
                return;

            // The old values are copied into a new list before clearing, so the removal
            // notification can still report them.
            IntelliValues rem = new IntelliValues(_data);
            _data.Clear();

            if (!Host.IsUpdatingParameters && !_suspendNotifications)
                Host.TriggerParameterValueRemoved(this, rem , silent);
        }


        public IEnumerable<IntelliValue> Values
        {
            get { return _data; }
        }

        /// <summary>
        /// Flattens what each stored value yields from GetValues for the parameter's environment
        /// and drops nulls. The query is deferred, so it runs again against the current values on
        /// each enumeration.
        /// </summary>
        public IEnumerable<object> ResolvedValues
        {
            get
            {
                return
                    from v in _data
                    from o in v.GetValues(Environment)
                    where o != null
                    select o;
            }
        }

        /// <summary>
        /// Same shape as ResolvedValues, but keeps the IntelliValue objects returned by Resolve; it
        /// is also deferred and drops nulls.
        /// </summary>
        public IEnumerable<IntelliValue> ResolvedIntelliValues
        {
            get
            {
                return
                    from v in _data
                    from o in v.Resolve(Environment)
                    where o != null
                    select o;
            }
        }
        #region SERIALIZATION METHODS

        /// <summary>
        /// Writes the layout the XML constructor reads. The attributes hold the key, caption,
        /// description, numeric type, "1"/"0" flags and Guid, followed by a Data element around the
        /// value list. For example, a required single-value parameter writes Required="1" and
        /// MultiValue="0".
        /// </summary>
        public void Serialize(string ssid, XmlTextWriter writer)
        {
            if (writer == null)
                throw Exceptions.NullReference("writer");

            writer.WriteStartElement(_XmlRoot);

            writer.WriteAttributeString(_XmlKeyAtt, Key);

            writer.WriteAttributeString(_XmlCaptionAtt, Caption);
            writer.WriteAttributeString(_XmlDescriptionAtt, Description);

            writer.WriteAttributeString(_XmlValueTypeAtt, ((byte)ValueType).ToString());
            writer.WriteAttributeString(_XmlIsMultiValueAtt, ((IsMultiValue) ? ("1") : ("0")));
            writer.WriteAttributeString(_XmlIsRequiredAtt, (IsRequired) ? ("1") : ("0"));
            
            writer.WriteAttributeString(_XmlGuidAtt, _guid);

            writer.WriteStartElement(_XmlDataNode);
            _data.Serialize(ssid, writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Checks run in order: null value, null payload, exact type match, then selector widget,
        /// action or collection. A selector passes when the selector it resolves to produces the
        /// parameter's type, and an action passes when its result type matches. A collection passes
        /// when every item passes recursively; otherwise the first failing item's result is
        /// returned. For example, a Tuple parameter accepts a collection of two Tuple values, and
        /// also an empty collection.
        /// </summary>
        public static IntelliValidationResult IsValidIntelliValueType(IntelliParameter p, IntelliValue v)
        {
            if(v == null)
                return new IntelliValidationResult(false, Resources.ParameterValidation.NullIntelliValue);

            if (v.Value == null)
                return new IntelliValidationResult(false, Resources.ParameterValidation.NullValue);

            if (v.ValueType == p.ValueType)
                return IntelliValidationResult.ValidResult;

            if (v.ValueType == IntelliValueType.ISelectionWidget)
            {
                ISelectionWidget selector = v.ValueAsISelectionWidget(p.Environment, true);

                if (selector == null)
                    return new IntelliValidationResult(false, Resources.ParameterValidation.SelectorNotFound);

                if (selector.SelectionType == p.ValueType)
                    return IntelliValidationResult.ValidResult;

                return new IntelliValidationResult(false, String.Format(Resources.ParameterValidation.UnexpectedSelectorValueTyhpe, p.ValueType, v.ValueType));
            }

            if (v.ValueType == IntelliValueType.Action)
            {
                if (v.ValueAsAction.ResultType == p.ValueType)
                    return IntelliValidationResult.ValidResult;

                return new IntelliValidationResult(false, String.Format(Resources.ParameterValidation.UnexpectedActionResultValueType, p.ValueType, v.ValueType));
            }

            if (v.ValueType == IntelliValueType.Collection)
            {
                IntelliValidationResult result = null;

                foreach (IntelliValue item in v.ValueAsCollection)
                {
                    result = IsValidIntelliValueType(p, item);

                    if (!result.IsValid)
                        return result;
                }

                return IntelliValidationResult.ValidResult;
            }

            return new IntelliValidationResult(false, String.Format(Resources.ParameterValidation.UnexpectedValueType, p.ValueType, v.ValueType));
        }

        #endregion SERIALIZATION METHODS
    }
}
