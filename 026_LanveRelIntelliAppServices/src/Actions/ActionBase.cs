/*
 * ActionBase is the base for actions: it builds itself from class attributes, runs through
 * Execute, and round-trips to XML. The constructor sets identity defaults, then
 * SetAttachedAttributes reads caption, image, declared parameters and result type from attributes
 * on the concrete type. Execute skips disabled actions, prefers an execution body registered in
 * ActionFacory over the subclass's ExecutionBody, and records the running action on the shared
 * ActionArgs stack. Serialize writes an IntelliAction element that the static CreateAction reads
 * back, and Clone chains the two to make a copy with a new UniqueId.
 */
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Actions
{
    public abstract partial class ActionBase : BindableObject, IIntelliParameterized, IRefresh
    {
        #region Events
        WeakEvent<EventArgs> _enabledChanged;
        /// <summary>
        /// Uses the same lazy weak-event pattern as the parameter events: created on first
        /// subscription, dropped to null once empty.
        /// </summary>
        public event EventHandler EnabledChanged
        {
            add {
                if (value == null) return;
                if (_enabledChanged == null)
                    _enabledChanged = new WeakEvent<EventArgs>("enabledChanged");
                _enabledChanged.Add(value);
            }
            remove {
                if (_enabledChanged == null || value == null)
                    return;
                _enabledChanged.Remove(value);
                if (_enabledChanged.IsEmpty)
                    _enabledChanged = null;
            }
        }
        /// <summary>
        /// Raised by the Enabled setter, and only when the value actually changes.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            _enabledChanged?.Raise(this, EventArgs.Empty);
        }
        #endregion
        /// <summary>
        /// The type must have a public constructor taking an Environment, because Activator passes
        /// env as the sole argument; a type that is not an ActionBase ends in a NullReference
        /// exception.
        /// </summary>
        public static ActionBase CreateAction(Environment env, Type type)
        {
            if (env == null) throw Exceptions.NullReference(nameof(env));
            if (type == null) throw Exceptions.NullReference(nameof(type));
            var instance = Activator.CreateInstance(type, env) as ActionBase;
            if (instance == null) throw Exceptions.NullReference("action");
            return instance;
        }
        private const string _MiscGroup = "Miscellaneous";
        /// <summary>
        /// Element and attribute names shared by Serialize and CreateAction; renaming one side
        /// stops the other from reading or writing the same XML.
        /// </summary>
        private const string _ActionNode = "IntelliAction";
        private const string _ActionTypeAttribute = "Type";
        private const string _ActionEnabledAttribute = "Enabled";
        private const string _ActionVisibleAttribute = "Visible";
        private const string _ActionCaptionAttribute = "Caption";
        private const string _ActionUniqueIdAttribute = "UniqueId";
        private const string _ActionAssemblyAttribute = "Assembly";
        private const string _ActionEmbeddedParametersAttribute = "EmbeddedParams";
        private const string _ActionTooltipAttribute = "TTIP";
        /// <summary>
        /// Actions start enabled until Refresh or deserialization says otherwise.
        /// </summary>
        private bool _enabled = true;
        private string _caption;
        private string _tooltip;

        /// <summary>
        /// Key is the full type name and UniqueId a fresh GUID; CreateAction overwrites UniqueId
        /// with the stored one.
        /// </summary>
        protected internal ActionBase(Environment env)
            : base(env)
        {
            PrismNullArgumentException.VerifyNotNull(env, nameof(env));
            Env = env;
            Key = GetType().ToString();
            Caption = string.Empty;
            UniqueId = Guid.NewGuid().ToString();
            ResultType = IntelliValueType.Void;

            // This virtual call runs inside the base constructor, so an override executes before
            // the derived class's own constructor body.
            SetAttachedAttributes();
        }
        #region Deserializing...

        /// <summary>
        /// True only while the static CreateAction is filling in a freshly created instance.
        /// </summary>
        protected bool IsDeserializing
        {
            get
            {
                return _isDeserializing;
            }
        }
        #endregion
        /// <summary>
        /// Attributes are looked up with inheritance, so a subclass picks up declarations from its
        /// base classes too.
        /// </summary>
        protected virtual void SetAttachedAttributes()
        {
            //set the caption attribute
            var rtAttr = (CaptionAttribute[])GetType().GetCustomAttributes(typeof(CaptionAttribute), true);
            // Caption is taken only when exactly one CaptionAttribute is found; none or several
            // leave it empty.
            if (rtAttr.Length == 1)
            {
                Caption = rtAttr[0].Caption;
            }

            //set any image resource attributes
            if (ImageFromResourceAttribute.IsEnabled)
            {
                // Images are loaded only when ImageFromResourceAttribute.IsEnabled is set, and
                // again only from a single attribute.
                var irAttr = (ImageFromResourceAttribute[])GetType().GetCustomAttributes(typeof(ImageFromResourceAttribute), true);
                if (irAttr.Length == 1)
                {
                    Image = irAttr[0].Image;
                }
            }

            var prmColl = (DeclareParameterAttribute[])GetType().GetCustomAttributes(typeof(DeclareParameterAttribute), true);
            // Every declared parameter goes into the collection, so _parameters is non-null after
            // construction even with no declarations.
            _parameters = new ReadOnlyIntelliParameters(Env, this, prmColl);

            //**** Handle my optional result type ****
            var optResult = (DeclareResultAttribute[])GetType().GetCustomAttributes(typeof(DeclareResultAttribute), true);
            // With several DeclareResult attributes, only the first one returned counts; with
            // none, ResultType stays Void.
            if (optResult.Length > 0)
            {
                ResultType = optResult[0].ResultType;
            }
        }
        /// <summary>
        /// Hook for extra content, written inside IntelliAction after the EmbeddedParams element.
        /// </summary>
        protected virtual void SerializeBody(XmlTextWriter writer)
        {

        }
        /// <summary>
        /// CreateAction calls this repeatedly for each node after the parameters until the reader
        /// stands on the closing IntelliAction, so an override has to move the reader forward each
        /// time.
        /// </summary>
        protected virtual void DeserializeNode(XmlTextReader reader)
        {

        }
        #region Props
        /// <summary>
        /// Null when there is no environment or when the active document is not an IIntelliApp.
        /// </summary>
        public IIntelliApp IntelliAppHost
        {
            get
            {
                if (Env == null)
                    return null;
                return Env.IntelliContext.ActiveEnvDocument as IIntelliApp;
            }
        }
        public IActionHost Host { get; set; }
        public IntelliValueType ResultType { get; protected set; }

        /// <summary>
        /// Setting the same value again raises no EnabledChanged.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                OnEnabledChanged();
            }
        }
        public string UniqueId { get; private set; }
        public Image Image { get; protected set; }
        /// <summary>
        /// PropertyChanged is raised only on a real change; Tooltip below follows the same rule.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                if (_caption == value)
                {
                    return;
                }
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                if (_tooltip == value)
                {
                    return;
                }
                _tooltip = value;
                RaisePropertyChanged("Tooltip");
            }
        }

        public Prism.Runtime.AES.Host.Environment Env { get; private set; }
        /// <summary>
        /// Written as the Type attribute, and used by CreateAction to find the type again within
        /// the stored assembly.
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// Adds to the collection built in the constructor, so it is usable from a derived
        /// constructor.
        /// </summary>
        protected void AddParameter(IntelliParameter parameter)
        {
            PrismNullArgumentException.VerifyNotNull(parameter, nameof(parameter));
            _parameters.Add(parameter);
        }
        #endregion
        public virtual void ClearAfterPaste()
        {

        }
        /// <summary>
        /// Copies the action by writing it to XML in memory and reading it back, so the clone holds
        /// only what Serialize and the parameters write.
        /// </summary>
        public ActionBase Clone()
        {
            ActionBase result = null;
            using (var stream = new System.IO.MemoryStream())
            {
                XmlTextReader reader = null;
                XmlTextWriter writer = null;
                try
                {
                    writer = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
                    writer.Formatting = System.Xml.Formatting.Indented;
                    // A fresh GUID serves as the ssid passed to parameter serialization for this
                    // round trip.
                    Serialize(Guid.NewGuid().ToString(), writer);
                    writer.Flush();
                    // Rewinds so the reader starts at the beginning of what was just written.
                    stream.Position = 0;

                    reader = new XmlTextReader(stream);
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                    // Serialize writes no XML declaration, so the first Read lands on the
                    // IntelliAction start element that CreateAction requires.
                    reader.Read();
                    var newUnId = Guid.NewGuid();
                    result = ActionBase.CreateAction(newUnId.ToString(), Env, reader);
                }
                finally
                {
                    if (writer != null) writer.Close();
                    if (reader != null) reader.Close();
                }
            }


            if (result != null)
            {
                // CreateAction restores the source's UniqueId from the XML; replacing it here
                // keeps the clone from sharing an identity with the original.
                result.UniqueId = Guid.NewGuid().ToString();
            }

            return result;
        }
        /// <summary>
        /// Writes one IntelliAction element: assembly short name, type key, id, caption, tooltip
        /// and Enabled as "1" or "0", then the parameters and any SerializeBody content.
        /// </summary>
        public void Serialize(string ssid, XmlTextWriter writer)
        {
            //The type of the object, the caption, and the image.
            if (writer == null) throw Exceptions.NullReference(nameof(writer));
            writer.WriteStartElement(_ActionNode);

            // Only the short assembly name is stored; CreateAction resolves it by that name.
            var asmName = (GetType().Assembly.GetName());
            writer.WriteAttributeString(_ActionAssemblyAttribute, asmName.Name);

            writer.WriteAttributeString(_ActionTypeAttribute, Key);

            //unique id
            writer.WriteAttributeString(_ActionUniqueIdAttribute, UniqueId);

            //Caption
            writer.WriteAttributeString(_ActionCaptionAttribute, Caption);

            //TTIP
            writer.WriteAttributeString(_ActionTooltipAttribute, Tooltip);

            //Enabled
            writer.WriteAttributeString(_ActionEnabledAttribute, Enabled ? "1" : "0");

            //now i can write the embedded paramters
            writer.WriteStartElement(_ActionEmbeddedParametersAttribute);
            // The EmbeddedParams element is written even when empty, because CreateAction always
            // expects it as the first child.
            if (HasParameters)
                _parameters.Serialize(ssid, writer);
            writer.WriteEndElement();
            //carry on
            SerializeBody(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Starts a new run with an empty execution stack.
        /// </summary>
        public ActionResult Execute()
        {
            return Execute(new ActionArgs());
        }

        /// <summary>
        /// Runs this action as part of the run described by args, which callers such as ActionChain
        /// share among nested actions.
        /// </summary>
        public ActionResult Execute(ActionArgs args)
        {
            // A disabled action reports failure without running any body.
            if (!Enabled)
            {
                return new ActionResult(this, false);
            }
            ActionResult result = null;

            // A body registered for this exact runtime type in ActionFacory replaces the
            // subclass's ExecutionBody.
            ActionExecutionBody customExecutionBody = ActionFacory.GetOverriddenExecutionBody(this.GetType());
            // The push and the pop bracket the body, so nested Execute calls see this action below
            // their own entry.
            args.ExecutionStack.Push(this);
            new ExceptionHandler($"Action.{ GetType().Name}", true, true).RunSafe(new NullHandler(() =>
            {
                if (customExecutionBody != null)
                    result = customExecutionBody.Execute(this, args);
                else
                    result = ExecutionBody(args);
            }));
            args.ExecutionStack.Pop();
            // Whenever the body leaves result null, the caller still gets a failed ActionResult
            // instead of null.
            if (result == null)
                result = new ActionResult(this, false);
            return result;
        }
        /// <summary>
        /// Each subclass does its work here; Execute calls it only when no overriding body is
        /// registered.
        /// </summary>
        protected abstract ActionResult ExecutionBody(ActionArgs args);
        /// <summary>
        /// The reader must stand on an IntelliAction start element. On return it has moved past
        /// that element's end, so a caller can read sibling actions in sequence.
        /// </summary>
        public static ActionBase CreateAction(string ssid, Environment env, XmlTextReader reader)
        {
            if (env == null) throw Exceptions.NullReference(nameof(env));
            if (reader == null) throw Exceptions.NullReference(nameof(reader));
            if (!reader.Name.Equals(_ActionNode))
                throw DeserializationException.Generate(reader.Name, _ActionNode);

            var assemblyName = reader.GetAttribute(_ActionAssemblyAttribute);
            var typeName = reader.GetAttribute(_ActionTypeAttribute);
            var uniqueId = reader.GetAttribute(_ActionUniqueIdAttribute);
            var caption = reader.GetAttribute(_ActionCaptionAttribute);

            // A missing TTIP attribute gives an empty tooltip instead of null.
            var ttips = string.Empty;
            if (reader.MoveToAttribute(_ActionTooltipAttribute))
                ttips = reader.Value;

            // Only the exact string "1" means enabled; a missing attribute or any other value
            // yields false.
            var enabled = reader.GetAttribute(_ActionEnabledAttribute) == "1";
            var visible = reader.GetAttribute(_ActionVisibleAttribute) == "1";

            if (uniqueId == null || uniqueId.Equals(string.Empty))
                throw new DeserializationException("Error Getting Action Unique Id from XML");
            if (assemblyName == null || assemblyName.Equals(string.Empty))
                throw new DeserializationException("Error Getting Action Assembly name from XML");
            // The suffix check ignores case, e.g. "Reports.Actions.DLL" becomes "Reports.Actions"
            // before the assembly lookup.
            if (assemblyName.ToLower().EndsWith(".dll"))
                assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);
            if (typeName == null || typeName.Equals(string.Empty))
                throw new DeserializationException("Error Getting Action type from XML");

            var asm = Prism.Runtime.Base.Assemblies.Get(assemblyName);
            if (asm == null)
                throw new InvalidOperationException("Error Creating Assembly (" + assemblyName + ") from XML");
            // This one stored type name is replaced by a different namespace path before the type
            // lookup.
            if (typeName == "LanveRel.InformationSharing.Actions.SyncDatasource")
                typeName = "LanveRel.InformationSharing.Actions.Datasource.SyncDatasource";
            var type = asm.GetType(typeName);
            if (type == null)
                throw new InvalidOperationException("Error Getting Type (" + typeName + ") from XML");

            // Runs the normal constructor, so attribute-declared parameters exist before the
            // stored values are applied.
            var action = (ActionBase)Activator.CreateInstance(type, env);

            action._isDeserializing = true;
            action.Caption = caption;
            action.UniqueId = uniqueId;
            // Assigning the field directly skips the Enabled setter, so no EnabledChanged is
            // raised while loading.
            action._enabled = enabled;
            action.Tooltip = ttips;
            action.Env = env;

            //Now, read the 'parameters' attribute
            reader.Read();
            // The reader now stands on EmbeddedParams; only a non-empty element can hold a stored
            // parameter collection.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                if (reader.Name.Equals(nameof(ReadOnlyIntelliParameters)))
                {
                    // A stored collection replaces the one built from attributes in the
                    // constructor.
                    action._parameters = new ReadOnlyIntelliParameters(ssid, env, action, reader);
                }
            }
            // Steps past the parameter content to whatever follows it.
            reader.Read();
            var prmColl = (DeclareParameterAttribute[])type.GetCustomAttributes(typeof(DeclareParameterAttribute), true);
            // Matching is by parameter key, so stored values win and only declarations missing
            // from the XML are filled in.
            var notExisted = prmColl.Where(p => !action._parameters.Contains(p.Key));

            //Changed to read declared parameters which does not exist in the embedded-paramters.
            foreach (var param in notExisted)
            {
                // Each missing declaration gets a new, empty parameter, so the XML can omit a
                // declared parameter and the action still has it.
                action._parameters.Add(new IntelliParameter(env, action, param));
            }

            // Unless the reader stands on an empty IntelliAction element, each node goes to
            // DeserializeNode until the closing IntelliAction is reached.
            if (!reader.IsEmptyElement || !reader.Name.Equals(_ActionNode))
            {
                while (true)
                {
                    if (reader.Name.Equals(_ActionNode) && reader.NodeType == XmlNodeType.EndElement)
                        break;
                    action.DeserializeNode(reader);
                }
            }
            // Consumes the closing IntelliAction so the caller's reader is positioned after this
            // action.
            reader.Read();
            action._isDeserializing = false;
            return action;
        }
        /// <summary>
        /// Only the first resolved value is examined. The return value reports whether the
        /// parameter holds anything, not whether the cast worked: a parameter holding a string read
        /// as int returns true with result 0.
        /// </summary>
        public bool TryGetParameterValue<T>(string parameterName, out T result)
        {
            PrismNullArgumentException.VerifyNotNull(parameterName, nameof(parameterName));
            var prm = Parameters[parameterName];
            var any = prm.ResolvedValues.FirstOrDefault();
            result = default(T);
            if (any != null && any is T)
                result = (T)any;
            return !prm.IsEmpty;
        }
        /// <summary>
        /// Falls back to defaultValue only when the parameter is empty; a value of the wrong type
        /// still yields default(T).
        /// </summary>
        public T TryGetParameterValue<T>(string parameterName, T defaultValue)
        {
            T result;
            if (!TryGetParameterValue<T>(parameterName, out result))
                result = defaultValue;
            return result;
        }
    }
}
