/*
 * Defines the attributes that classes carry to declare what is attached to them (readers, writers,
 * documents, views, floating views, commands, context commands, listeners), plus attributes for
 * application-document DID and title, view host type, context, image, title, task-pane position
 * and command settings. Each one only stores its constructor arguments and exposes them through
 * read-only properties, apart from the settable auto-properties on CommandSettingsAttribute.
 * Constructors that take a Type convert it with ToString, so the attached type is always held as a
 * name string. The only logic is null checks, default values and constructor chaining.
 */
using System;

namespace Prism.Runtime.AES {
    /// <summary>
    /// AttachReaderAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AttachReaderAttribute:Attribute {
        /// <summary>
        /// Holds a type name; the Type overload stores typeof(X).ToString(), which for a
        /// non-generic type is the namespace-qualified name such as
        /// "Prism.Runtime.AES.Views.IView", the same form AESConstants builds.
        /// </summary>
        private string _type;

        /// <summary>
        /// AttachReaderAttribute
        /// </summary>
        public AttachReaderAttribute(string type) {
            // A null string throws here; passing a null Type to the other overload also fails,
            // since ToString is called on it before this constructor runs.
            if ( type == null )
                throw new NullReferenceException();

            _type = type;
        }

        /// <summary>
        /// AttachReaderAttribute
        /// </summary>
        public AttachReaderAttribute(Type type) : this(type.ToString()) {
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type {
            get { return _type; }
        }
    }

    /// <summary>
    /// AttachWriterAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AttachWriterAttribute:Attribute {
        /// <summary>
        /// Same storage rule as the reader attribute: a namespace-qualified type name, never null.
        /// </summary>
        private string _type;

       /// <summary>
       /// AttachWriterAttribute
       /// </summary>
        public AttachWriterAttribute(string type) {
            // A null type name throws NullReferenceException, as for the reader attribute.
            if ( type == null )
                throw new NullReferenceException();

            _type = type;
        }

        /// <summary>
        /// AttachWriterAttribute
        /// </summary>
        public AttachWriterAttribute(Type type) : this(type.ToString()) {
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type {
            get { return _type; }
        }
    }


    /// <summary>
    /// ApplicationDocumentInitAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class ApplicationDocumentInitAttribute : Attribute {
        /// <summary>
        /// Title
        /// </summary>
        protected string _title;
        /// <summary>
        /// DID
        /// </summary>
        protected string _did;

        /// <summary>
        /// ApplicationDocumentInitAttribute
        /// </summary>
        public ApplicationDocumentInitAttribute(string did) : this(did, did) { }

        /// <summary>
        /// ApplicationDocumentInitAttribute
        /// </summary>
        public ApplicationDocumentInitAttribute(string title, string did) {
            // Both values must be non-null; the one-argument constructor passes its did twice, so
            // ("x") gives Title "x" and DID "x".
            if ( title == null || did == null )
                throw new NullReferenceException("Non null params");

            _title = title;
            _did = did;
        }

        /// <summary>
        /// DID
        /// </summary>
        public string DID { get { return _did; } }

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get { return _title; } }
    }

    /// <summary>
    /// AttachAttribute
    /// </summary>
    public abstract class AttachAttribute : Attribute{
        // Protected
        protected string _type;
        /// <summary>
        /// Null when a constructor without args is used, so readers of Args must allow for null.
        /// </summary>
        protected object[] _args;

        /// <summary>
        /// Unlike the reader and writer attributes, a null type string is stored without a check.
        /// </summary>
        public AttachAttribute(string type) { _type = type; }
        /// <summary>
        /// Chains to the string constructor with ToString of the type, so Type and string forms end
        /// up equal for the same type.
        /// </summary>
        public AttachAttribute(Type type) : this(type.ToString()) { }
        /// <summary>
        /// Converts the Type and then chains to the string-and-args constructor, so both values are
        /// stored in one place.
        /// </summary>
        public AttachAttribute(Type type, object[] args) : this(type.ToString(), args) { }
        public AttachAttribute(string type, object[] args) { _type = type; _args = args; }

        public string Type { get { return _type; } }
        public object[] Args { get { return _args; } }

    }

    /// <summary>
    /// AttachDocumentAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AttachDocumentAttribute : AttachAttribute {
        // Constructor
        /// <summary>
        /// AttachDocumentAttribute
        /// </summary>
        public AttachDocumentAttribute(string type) : base(type) { }
        /// <summary>
        /// AttachDocumentAttribute
        /// </summary>
        public AttachDocumentAttribute(string type, object[] args) : base(type, args) { }
    }

    /// <summary>
    /// AttachViewAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AttachViewAttribute : AttachAttribute {
        /// <summary>
        /// Defaults to All; only the constructor taking a PrismEnvironmentType changes it, so an
        /// attribute built with args always reports All.
        /// </summary>
        private PrismEnvironmentType _supportedHosts = PrismEnvironmentType.All;

        // Constructor
        /// <summary>
        /// AttachViewAttribute
        /// </summary>
        public AttachViewAttribute(string type) : base(type) { }
        /// <summary>
        /// AttachViewAttribute
        /// </summary>
        public AttachViewAttribute(string type, PrismEnvironmentType supportedHosts) : base(type) { _supportedHosts = supportedHosts; }
        /// <summary>
        /// AttachViewAttribute
        /// </summary>
        public AttachViewAttribute(string type, object[] args) : base(type, args) { }

        /// <summary>
        /// SupportedHosts
        /// </summary>
        public PrismEnvironmentType SupportedHosts { get { return _supportedHosts; } }
    }

    /// <summary>
    /// AttachFloatingViewAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AttachFloatingViewAttribute : AttachAttribute {
        /// <summary>
        /// AttachFloatingViewAttribute
        /// </summary>
        public AttachFloatingViewAttribute(string type) : base(type) { }
        /// <summary>
        /// AttachFloatingViewAttribute
        /// </summary>
        public AttachFloatingViewAttribute(string type, object[] args) : base(type, args) { }
    }

    /// <summary>
    /// AttachCommandAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AttachCommandAttribute : AttachAttribute {
        // Private
        private PrismEnvironmentType _supportedHosts = PrismEnvironmentType.All;

        // Constructor
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(string type) : base(type) { }
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(string type, object[] args) : base(type, args) { }
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(string type, PrismEnvironmentType supportedHosts) : base(type) { _supportedHosts = supportedHosts; }
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(Type type) : base(type) { }
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(Type type, object[] args) : base(type, args) { }
        /// <summary>
        /// AttachCommandAttribute
        /// </summary>
        public AttachCommandAttribute(Type type, PrismEnvironmentType supportedHosts) : base(type) { _supportedHosts = supportedHosts; }

        // Properties
        /// <summary>
        /// SupportedHosts
        /// </summary>
        public PrismEnvironmentType SupportedHosts { get { return _supportedHosts; } }
    }

    /// <summary>
    /// ListenToDocumentEventAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public class ListenToDocumentEventAttribute : Attribute{
        // Private
        private string _type;
        /// <summary>
        /// Null unless the two-argument constructor is used; this class does not derive from
        /// AttachAttribute, so it repeats that storage.
        /// </summary>
        private object[] _args;

        // Constructor
        /// <summary>
        /// ListenToDocumentEventAttribute
        /// </summary>
        public ListenToDocumentEventAttribute(string type) {  _type = type; }
        /// <summary>
        /// ListenToDocumentEventAttribute
        /// </summary>
        public ListenToDocumentEventAttribute(string type, object[] args) { _type = type; _args = args; }

        /// <summary>
        /// Type
        /// </summary>
        public string Type { get { return _type; } }
        /// <summary>
        /// Args
        /// </summary>
        public object[] Args { get { return _args; } }
    }

    /// <summary>
    /// CommandListenerAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public class CommandListenerAttribute : AttachAttribute {
        // Constructor
        /// <summary>
        /// CommandListenerAttribute
        /// </summary>
        public CommandListenerAttribute(string type) : base(type) { }
        /// <summary>
        /// CommandListenerAttribute
        /// </summary>
        public CommandListenerAttribute(Type type) : base(type) { }
        /// <summary>
        /// CommandListenerAttribute
        /// </summary>
        public CommandListenerAttribute(string type, object[] args) : base(type, args) { }
    }

    /// <summary>
    /// AttachContextCommandAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public class AttachContextCommandAttribute : AttachAttribute {
        // Private
        private PrismEnvironmentType _supportedHosts = PrismEnvironmentType.All;

        // Constructor
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(Type type) : base(type) { }
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(Type type, object[] args) : base(type, args) { }
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(Type type, PrismEnvironmentType supportedHosts) : base(type) { _supportedHosts = supportedHosts; }
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(string type) : base(type) { }
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(string type, object[] args) : base(type, args) { }
        /// <summary>
        /// AttachContextCommandAttribute
        /// </summary>
        public AttachContextCommandAttribute(string type, PrismEnvironmentType supportedHosts) : base(type) { _supportedHosts = supportedHosts; }


        /// <summary>
        /// SupportedHosts
        /// </summary>
        public PrismEnvironmentType SupportedHosts { get { return _supportedHosts; } }
    }

    /// <summary>
    /// ViewHostTypeAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class ViewHostTypeAttribute : Attribute{
        /// <summary>
        /// The only constructor always overwrites this default with its argument.
        /// </summary>
        private PrismEnvironmentType _supportedHosts = PrismEnvironmentType.All;


        /// <summary>
        /// ViewHostTypeAttribute
        /// </summary>
        public ViewHostTypeAttribute(PrismEnvironmentType supportedHosts) { _supportedHosts = supportedHosts; }
        

        /// <summary>
        /// SupportedHosts
        /// </summary>
        public PrismEnvironmentType SupportedHosts { get { return _supportedHosts; } }
    }


    /// <summary>
    /// ViewContextAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewContextAttribute : Attribute {
        // Private
        private PrismContextType _contextType;

        // Constructor
        /// <summary>
        /// ViewContextAttribute
        /// </summary>
        public ViewContextAttribute(PrismContextType contextType) {
            // Stored as given, with no check; an enum value outside the defined names is kept as
            // is.
            _contextType = contextType;
        }

        /// <summary>
        /// ContextType
        /// </summary>
        public PrismContextType ContextType { get { return _contextType; } }
    }

    /// <summary>
    /// ViewImageAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewImageAttribute : Attribute {
        private string _key;

        // Constructor
        /// <summary>
        /// ViewImageAttribute
        /// </summary>
        public ViewImageAttribute(string key) {
            // A null key throws; an empty key is accepted.
            if ( key == null )
                throw new NullReferenceException("Non null key");

            _key = key;
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get { return _key; } }
    }

    /// <summary>
    /// Attribute indicating the resource ID to be used as Pane caption
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewTitleAttribute : Attribute {
        private string _key;

        // Constructor
        /// <summary>
        /// ViewTitleAttribute
        /// </summary>
        public ViewTitleAttribute(string key) {
            // A null key throws; an empty key is accepted as a resource ID.
            if ( key == null )
                throw new NullReferenceException("Non null key");

            _key = key;
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get { return _key; } }
    }
    
    /// <summary>
    /// Attribute indicating the position to take in the TaskPane
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskpaneViewIndexAttribute : Attribute {
        /// <summary>
        /// No range check, so zero and negative positions are stored unchanged.
        /// </summary>
        private int _position;

        // Constructor
        /// <summary>
        /// TaskpaneViewIndexAttribute
        /// </summary>
        public TaskpaneViewIndexAttribute(int position) {
            _position = position;
        }

        /// <summary>
        /// Position
        /// </summary>
        public int Position { get { return _position; } }
    }


    /// <summary>
    /// CommandSettingsAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class CommandSettingsAttribute : Attribute{
        // Private
        private string _name;
        /// <summary>
        /// The name-only constructor sets this to true, so an attribute built from a name alone
        /// marks the command enabled.
        /// </summary>
        private bool _enabled;
        /// <summary>
        /// Also true after the name-only constructor; only the longer overloads can set it to
        /// false.
        /// </summary>
        private bool _isChangingDocument;
        /// <summary>
        /// Left false unless the four-argument constructor supplies a value.
        /// </summary>
        private bool _showHourGlass;

        // Constructor
        /// <summary>
        /// CommandSettingsAttribute
        /// </summary>
        public CommandSettingsAttribute(string name) {
            // The base of the chain: later constructors run this first and then overwrite fields,
            // so ("x", false, true, true) ends with enabled false, isChangingDocument true and
            // showHourGlass true.
            _name = name; _enabled = true;
            _isChangingDocument = true;
        }

        /// <summary>
        /// CommandSettingsAttribute
        /// </summary>
        public CommandSettingsAttribute(string name, bool enabled, bool isChangingDocument) : this(name){
            // Overwrites the true defaults that the name-only constructor just set.
            _enabled = enabled;
            _isChangingDocument = isChangingDocument;
        }

        /// <summary>
        /// CommandSettingsAttribute
        /// </summary>
        public CommandSettingsAttribute(string name, bool enabled, bool isChangingDocument, bool showHourGlass) : this(name, enabled, isChangingDocument) {
            // Runs after the three-argument constructor, so only the hourglass flag is added here.
            _showHourGlass = showHourGlass;
        }


        /// <summary>
        /// Where the command is registered.
        /// </summary>
        public enum RegisterIn { PackageManager }
        /// <summary>
        /// Whether executing the command clears the MRB.
        /// </summary>
        public enum ClearMrbOnExecut { Yes, No }

        /// <summary>
        /// CommandSettingsAttribute
        /// </summary>
        public CommandSettingsAttribute(string name, RegisterIn registerIn, ClearMrbOnExecut clearMrb) : this(name) { }

        /// <summary>
        /// Public settable auto-properties can be set as named arguments in the attribute usage;
        /// any left unset read as false.
        /// </summary>
        public bool Undoable { get; set; }
        public bool useAES { get; set; }
        public bool requireIntellisenseData { get; set; }
        public bool Recordable { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get { return _name; } }
        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled { get { return _enabled; } }
        /// <summary>
        /// IsChangingDocument
        /// </summary>
        public bool IsChangingDocument { get { return _isChangingDocument; } }
        /// <summary>
        /// ShowHourGlass
        /// </summary>
        public bool ShowHourGlass { get { return _showHourGlass; } }
    }
}
