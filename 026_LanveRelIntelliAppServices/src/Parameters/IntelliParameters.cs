/*
 * Provides ordered, key-indexed collections of IntelliParameter in two forms, a read-only base and
 * an editable subclass, along with two document commands and two class attributes. The base keeps
 * a list for order and a dictionary for lookup by Key, and adds and removes go through protected
 * Core methods so the two stay in step. Both collection classes can be built from XML by calling
 * IntelliParameter's reader constructor in a loop until their own root end tag. Both serialize by
 * writing each parameter under that root. DeclareParameterAttribute entries become parameters
 * through the base constructor that takes them.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Query;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online;
using System.Windows.Input;
using Prism.Libraries.QuestionComposition;
using System.Linq.Expressions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Parameters
{
    public class ReadOnlyIntelliParameters : IIntelliParameters
    {
        #region FIELDS

        internal const string _XmlRoot = "ReadOnlyIntelliParameters";


        /// <summary>
        /// _list preserves insertion order for the integer indexer, enumeration and serialization,
        /// while _map gives lookup by Key. Both hold the same parameters.
        /// </summary>
        private List<IntelliParameter> _list;
        private Dictionary<string, IntelliParameter> _map;

        #endregion FIELDS

        #region CONSTRUCTORS

        /// <summary>
        /// Used by the deserializer
        /// </summary>
        protected ReadOnlyIntelliParameters()
        {
            _map = new Dictionary<string, IntelliParameter>();
            _list = new List<IntelliParameter>();
        }
        
        /// <summary>
        /// Adds the given parameters in order; a duplicate key makes construction throw.
        /// </summary>
        public ReadOnlyIntelliParameters(params IntelliParameter[] prms)
        {
            PrismNullArgumentException.VerifyNotNull(prms, "prms");

            _map = new Dictionary<string, IntelliParameter>(prms.Length);
            _list = new List<IntelliParameter>(prms.Length);

            for (int i = 0; i < prms.Length; i++)
            {
                AddCore(prms[i]);
            }
        }

        /// <summary>
        /// Creates one parameter per declaration, all sharing the given environment and host.
        /// </summary>
        public ReadOnlyIntelliParameters(Environment env, IIntelliParameterized host, DeclareParameterAttribute[] prms)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(prms, "prms");

            _map = new Dictionary<string, IntelliParameter>(prms.Length);
            _list = new List<IntelliParameter>(prms.Length);

            for (int i = 0; i < prms.Length; i++)
            {
                AddCore(new IntelliParameter(env, host, prms[i]));
            }
        }


        /// <summary>
        /// Used to deserialize from Xml.
        /// </summary>
        public ReadOnlyIntelliParameters(string ssid, Environment env, IIntelliParameterized host, XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(ssid, "ssid");
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            _map = new Dictionary<string, IntelliParameter>();
            _list = new List<IntelliParameter>();

            // Steps past the root start element. Each loop pass lets IntelliParameter consume one
            // whole parameter element, and the loop stops at this class's root end tag.
            reader.Read();

            while (!(reader.Name.Equals(_XmlRoot) && reader.NodeType == XmlNodeType.EndElement))
            {
                IntelliParameter p = new IntelliParameter(ssid, env, host, reader);

                // A parameter read without a key is reported through ErrorReporting.Assert and
                // left out rather than added under an empty key.
                if (String.IsNullOrEmpty(p.Key))
                    ErrorReporting.Assert(false, _XmlRoot, "Constructor", "Param.Key is null, type:" + p.ValueType.ToString());
                else
                    AddCore(p);
            }

            // Moves past the root end tag so the caller's reader is on the following node.
            reader.Read();
        }

        internal void Add(IntelliParameter param)
        {
            AddCore(param);
        }

        #endregion CONSTRUCTORS

        #region INTELLIPARAMETERS IMPLEMENTATION

        /// <summary>
        /// Rejects a key that is already present and throws before either store changes, so the
        /// list and map stay in step.
        /// </summary>
        protected virtual void AddCore(IntelliParameter param)
        {
            PrismNullArgumentException.VerifyNotNull(param, "param");

            if (_map.ContainsKey(param.Key))
                throw KeyAlreadyExistsException.Generate(param.Key);

            _list.Add(param);
            _map.Add(param.Key, param);
        }

        /// <summary>
        /// Adds one parameter at a time, so a duplicate key throws after the earlier parameters of
        /// the sequence have already been added.
        /// </summary>
        protected virtual void AddCore(IEnumerable<IntelliParameter> parameters)
        {
            PrismNullArgumentException.VerifyNotNull(parameters, "parameters");

            foreach (IntelliParameter param in parameters)
            {
                AddCore(param);
            }
        }

        protected virtual void RemoveCore(IntelliParameter param)
        {
            PrismNullArgumentException.VerifyNotNull(param, "param");

            // Lookup is by key, and the instance found in the map is the one removed. A different
            // object with the same key therefore still removes the stored parameter, and an
            // unknown key is ignored.
            if (!_map.TryGetValue(param.Key, out param))
                return;

            _list.Remove(param);
            _map.Remove(param.Key);
        }


        protected virtual void RemoveCore(string name)
        {
            PrismNullArgumentException.VerifyNotNull(name, "name");

            IntelliParameter param;

            if (!_map.TryGetValue(name, out param))
                return;

            _list.Remove(param);
            _map.Remove(name);
        }

        /// <summary>
        /// The map is replaced with a new dictionary rather than cleared; either way both stores
        /// end up empty.
        /// </summary>
        protected virtual void ClearCore()
        {
            _list.Clear();
            _map = new Dictionary<string, IntelliParameter>();
        }

        #endregion INTELLIPARAMETERS IMPLEMENTATION

        #region PROPERTIES

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsEmpty
        {
            get { return _list.Count == 0; }
        }

        public bool IsValid
        {
            // True when every parameter reports valid, which includes the case of an empty
            // collection.
            get { return _list.All(p => p.IsValid); }
        }

        #endregion PROPERTIES

        #region INDEXATION

        public IntelliParameter this[string name]
        {
            // Throws KeyNotFoundException for an unknown name; Contains checks first without
            // throwing.
            get { return _map[name]; }
        }

        public IntelliParameter this[int index]
        {
            get { return _list[index]; }
        }

        #endregion INDEXATION

        #region ACCESS METHODS

        public bool Contains(IntelliParameter param)
        {
            PrismNullArgumentException.VerifyNotNull(param, "param");
            return _map.ContainsKey(param.Key);
        }

        public bool Contains(string name)
        {
            PrismNullArgumentException.VerifyNotNull(name, "name");
            return _map.ContainsKey(name);
        }


        #endregion ACCESS METHODS

        #region PUBLIC METHODS

        /// <summary>
        /// Empties each parameter's values in list order. Each parameter sends its own removal
        /// notification, with silent passed through.
        /// </summary>
        public void ClearValues(bool silent)
        {
            foreach (IntelliParameter p in this)
            {
                if (p != null)
                    p.Clear(silent);
            }
        }

        #endregion PUBLIC METHODS

        #region SERIALIZATION METHODS

        /// <summary>
        /// Writes a ReadOnlyIntelliParameters root with each parameter in list order.
        /// IntelliParameters overrides this to use its own root name, which its reader constructor
        /// expects.
        /// </summary>
        public virtual void Serialize(string ssid, XmlTextWriter writer)
        {
            if (writer == null)
                throw Exceptions.NullReference("writer");

            writer.WriteStartElement(ReadOnlyIntelliParameters._XmlRoot);

            for (int i = 0; i < Count; i++)
            {
                this[i].Serialize(ssid, writer);
            }

            writer.WriteEndElement();
        }

        #endregion SERIALIZATION METHODS

        #region IENUMERABLE IMPLEMENTATION

        public IEnumerator<IntelliParameter> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IENUMERABLE IMPLEMENTATION
    }


    public class IntelliParameters : ReadOnlyIntelliParameters
    {
        /// <summary>
        /// Hides the base root name, so this class reads and writes an IntelliParameters element
        /// instead.
        /// </summary>
        internal new const string _XmlRoot = "IntelliParameters";

        public IntelliParameters()
        {}

        /// <summary>
        /// Used to deserialize from Xml.
        /// </summary>
        public IntelliParameters(string ssid, Environment env, IIntelliParameterized host, XmlTextReader reader)
        {
            // The parameterless base constructor runs first and creates the empty list and map.
            // The loop then mirrors the base reader constructor but ends at the IntelliParameters
            // end tag.
            reader.Read();

            while (!(reader.Name.Equals(_XmlRoot) && reader.NodeType == XmlNodeType.EndElement))
            {
                IntelliParameter p = new IntelliParameter(ssid, env, host, reader);

                if (String.IsNullOrEmpty(p.Key))
                    ErrorReporting.Assert(false, _XmlRoot, "Constructor", "Param.Key is null, type:" + p.ValueType.ToString());
                else
                    AddCore(p);
            }

            reader.Read();
        }

        #region ACCESS

        /// <summary>
        /// These members expose the protected Core operations publicly. Duplicate keys still throw
        /// on Add, and unknown ones are ignored on Remove.
        /// </summary>
        public void Clear()
        {
            ClearCore();
        }

        public void Add(IntelliParameter param)
        {
            AddCore(param);
        }

        public void Add(IEnumerable<IntelliParameter> parameters)
        {
            AddCore(parameters);    
        }

        public void Remove(IntelliParameter param)
        {
            RemoveCore(param);
        }

        public void Remove(string name)
        {
            RemoveCore(name);
        }

        public override void Serialize(string ssid, XmlTextWriter writer)
        {
            if (writer == null)
                throw Exceptions.NullReference("writer");

            writer.WriteStartElement(_XmlRoot);

            for (int i = 0; i < Count; i++)
            {
                this[i].Serialize(ssid, writer);
            }

            writer.WriteEndElement();
        }
        #endregion ACCESS  
    }
}

namespace LanveRel.IntelliAppServices.Query
{
#region ENVIRONMENT CONTROL COMMANDS

    /// <summary>
    /// Signal the command binding repositories to suspend updates notifications.
    /// </summary>
    [CommandSettings(Key, true, false)]
    public class BeginUpdateCommand : DocCommand
    {
        /// <summary>
        /// Command key, also passed to the CommandSettings attribute.
        /// </summary>
        public const string Key = "IntelliApp.BeginUpdate";

        /// <summary>
        /// UI, undo and hourglass are turned off for both constructors.
        /// </summary>
        public BeginUpdateCommand(IContext document)
            : base(document)
        {
            SupportUI = false;
            SupportUndo = false;
            ShowHourGlass = false;
        }

        public BeginUpdateCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = false;
            SupportUndo = false;
            ShowHourGlass = false;
        }

        /// <summary>
        /// Empty body, so running the command changes no state here.
        /// </summary>
        public override void ExecutionBody()
        {
           
        }

        /// <summary>
        /// The clone is built from the document alone, so any args given to the second constructor
        /// are not copied.
        /// </summary>
        public override object Clone()
        {
            return new BeginUpdateCommand((IContext) _document);
        }
    }

    /// <summary>
    /// Signal the command binding repositories to resume updates notifications.
    /// </summary>
    [CommandSettings(Key, true, false)]
    public class EndUpdateCommand : DocCommand
    {
        public const string Key = "IntelliApp.EndUpdate";

        public EndUpdateCommand(IContext document)
            : base(document)
        {
            // Same settings as BeginUpdateCommand.
            SupportUI = false;
            SupportUndo = false;
            ShowHourGlass = false;
        }

        public EndUpdateCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = false;
            SupportUndo = false;
            ShowHourGlass = false;
        }

        public override void ExecutionBody()
        {
            
        }

        /// <summary>
        /// As with BeginUpdateCommand.Clone, only the document is carried over to the copy.
        /// </summary>
        public override object Clone()
        {
            return new EndUpdateCommand((IContext)_document);
        }
    }

#endregion ENVIRONMENT CONTROL COMMANDS
}

namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// Ascribes key parameters of intelliElement
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DeclareParameterAttribute : Attribute
    {
        private string _key;
        private string _caption;
        private string _description;
        private bool _isRequired;
        private IntelliValueType _valueType;
        private bool _isMultiValue;

        /// <summary>
        /// Defaults to required and single-valued, and a null description becomes empty. The key
        /// must be non-empty, as IntelliParameter also requires.
        /// </summary>
        public DeclareParameterAttribute(string key, string caption, string description, IntelliValueType valueType)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");

            if (description == null)
                description = string.Empty;
            
            _key = key;
            _caption = caption;
            _description = description;
            _valueType = valueType;

            _isRequired = true;
            _isMultiValue = false;
        }

        /// <summary>
        /// Runs the four-argument constructor first, then overwrites its default flags.
        /// </summary>
        public DeclareParameterAttribute(string key, string caption, string description, IntelliValueType valueType, bool isRequired, bool isMultiValue)
            : this(key, caption, description, valueType)
        {
            _isRequired = isRequired;
            _isMultiValue = isMultiValue;
        }

        public string Key
        {
            get{ return _key; }
        }

        public string Caption
        {
            get{ return _caption; }
        }

        public string Description
        {
            get{ return _description; }
        }

        public bool IsRequired
        {
            get{ return _isRequired; }
        }
        
        public bool IsMultiValue
        {
            get { return _isMultiValue; }
        }

        public IntelliValueType ValueType
        {
            get{ return _valueType; }
        }
    }

    /// <summary>
    /// Ascribes key return value type that the intelliElement has.
    /// </summary>
    /// <remarks>
    /// Used by actions.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DeclareResultAttribute : Attribute
    {
        /// <summary>
        /// Records the result type an action declares; it is set once here and read-only
        /// afterwards.
        /// </summary>
        public DeclareResultAttribute(IntelliValueType type)
        {
            ResultType = type;
        }

        public IntelliValueType ResultType
        {
            get;
            private set;
        }
    }

}
