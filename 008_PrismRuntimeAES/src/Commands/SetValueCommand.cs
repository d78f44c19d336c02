#region Namespaces

using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

using Prism.Runtime.Base.Tools;


using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization;

#endregion

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// The attribute registers the command under Key. The last three flags are read positionally;
    /// the attribute itself is not shown here.
    /// </summary>
    [CommandSettings(Key, true,true,false)]
    public class SetValueCommand : DocCommand
    {
        #region Constants

        public const string Key="Editable_SetValue";

        #endregion Constants

        #region Privates

        object _value;

        object _prevalue;

        #endregion Privates

        #region RTTI

        #region Constructors

        public SetValueCommand(IContext document)
            : base(document)
        {   
            // Every new instance, clones included, records history, so Undo and Redo switch it off
            // on their clone.
            SupportUndo = true;
        }

        public SetValueCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        public PropertyPath PropertyPath
        {
            get;
            private set;
        }

        public object Value
        {
            get { return _value; }
        }

		public object PreviousValue
		{
			get { return _prevalue; }
            set { _prevalue = value; }
		}

        #endregion Properties

		#endregion RTTI

		#region Methods

        /// <summary>
        /// The path and value have to be set before the base Execute, because BeforeExecution
        /// cancels when the path is null.
        /// </summary>
        public void Execute(PropertyPath propertyPath, object value)
		{
            _value = value;
            PropertyPath = propertyPath;

			base.Execute();
		}

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            if (this.PropertyPath == null)
                continueExecution = false;
        }

        /// <summary>
        /// Execution body for setting the value of a property member.
        /// 
        /// The property member is found using the <see cref="PropertyPath">PropertyPath</see> on the document.
        /// 
        /// The object specified in the <see cref="Value">Value</see> property will become the new value of the property member.
        /// </summary>
        public override void ExecutionBody()
        {
            object target = null;
            PropertyInfo pi = null;

            // When the path does not resolve, the call returns silently and the command still
            // finishes as a success, with _prevalue unchanged.
            if (!Prism.Runtime.Base.Tools.Properties.TryResolve(this.Document, this.PropertyPath, out pi, out target)) return;

            // The old value is captured just before the write, so Undo can restore it.
            this._prevalue = pi.GetValue(target, null);
            pi.SetValue(target, this._value, null);
        }

        /// <summary>
        /// &gt;Undoes the set value command.
        /// 
        /// &lt;br /&gt;The value of the property member specified, will be reverted to its previous value. 
        /// 
        /// &gt;A new command is fired but without logging information about the underlying execute operation
        /// </summary>
        public override void Undo()
		{
            // Undo runs a clone with history turned off, so reverting does not add a new history
            // entry. The clone keeps this PropertyPath and writes the saved old value.
            SetValueCommand cmd= this.Clone() as SetValueCommand;
            cmd.SupportUndo=false;
            cmd.Execute(this.PropertyPath, this._prevalue);
		}

        /// <summary>
        /// &gt;Redoes the set value command.
        /// 
        /// &lt;br /&gt;The value of the property member specified, will be changed to its original value passed during its execution. 
        /// 
        /// &gt;A new command is fired but without logging information about the underlying execute operation
        /// </summary>
        public override void Redo()
		{
            SetValueCommand cmd = this.Clone() as SetValueCommand;
            cmd.SupportUndo = false;
            cmd.Execute(this.PropertyPath, this._value);
		}

        /// <summary>
        /// Only the path string is saved here. The values go through the custom XML, and a null
        /// PropertyPath throws.
        /// </summary>
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);

            cmdata.Add("_property", PropertyPath.Path);
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            PropertyPath = new PropertyPath(cmdata["_property"]);
        }

        #endregion Methods
		
		#region Serialization

        /// <summary>
        /// A null value writes no element at all. On load a missing element leaves the field
        /// unchanged, so null and "not saved" look the same.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            base.SerializeCustomData(writer);

            if (_prevalue != null)
            {
                var prevalueElement = new XElement("PreviousValue");

                SerializationExtensions.WriteXml(_prevalue, prevalueElement);

                prevalueElement.WriteTo(writer);
                
            }

            if (_value != null)
            {
                var valueElement = new XElement("NewValue");

                SerializationExtensions.WriteXml(_value, valueElement);

                valueElement.WriteTo(writer);
            }
        }

        /// <summary>
        /// The elements are optional but must come in the order PreviousValue then NewValue. Each
        /// block steps in, reads the inner element and then steps past the closing tag.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            base.DeserializeCustomData(reader);
            if (reader.Name.Equals("PreviousValue")) 
            {
                reader.Read();
                
                _prevalue = ((XElement)XNode.ReadFrom(reader)).ReadXml();
                reader.Read();
            }


            if (reader.Name.Equals("NewValue"))
            {
                reader.Read();

                _value = ((XElement)XNode.ReadFrom(reader)).ReadXml();

                reader.Read();
            }
        }

		#endregion Serialization
    } 
}
