/*
 * Supports message commands whose named parameters are declared with MessageParameterAttribute on
 * the class. SetParameters stores a MessageParameters collection and rejects it with
 * MessageArgumentException at the first parameter that has a null value but does not allow null.
 * Lookups are case-insensitive in practice, because names are lowercased when declared and again
 * in GetValue. Before execution, a Message replaces its _env with an Environment supplied under
 * PRM_EXE_ENV, if there is one. Message declares that parameter itself and makes it nullable.
 */
using System;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Commands
{
    // -------------------------------------------------------------------------------------------------
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MessageParameterAttribute : Attribute, IDictionaryElement
    {
        string _pname;
        string _ptype;
        bool _allowNull;
        object _value;

        /// <summary>
        /// Both strings are lowercased, so "EXE.ENV" is stored as "exe.env". GetValue lowercases
        /// its argument the same way, and that is what lets lookups match regardless of case.
        /// </summary>
        public MessageParameterAttribute(String parameterName, String parameterType, bool allowNull)
        {
            if (parameterName == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parameterName");
            if (parameterType == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parameterType");

            _allowNull = allowNull;
            _ptype = parameterType.ToLower();
            _pname = parameterName.ToLower();
        }

        /// <summary>
        /// The type is stored as its ToString full name, lowercased through the other constructor,
        /// e.g. "prism.runtime.aes.host.environment".
        /// </summary>
        public MessageParameterAttribute(String parameterName, Type type, bool allowNull)
            : this(parameterName, type.ToString(), allowNull)
        { }

        #region IDictionaryElement implementation
        /// <summary>
        /// Key is the lowercased name, which the parameter collection uses to find this element.
        /// Value starts null and holds the argument later assigned to the parameter.
        /// </summary>
        public object Key
        {
            get { return _pname; }
        }
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion

        public string ParameterType
        {
            get { return _ptype; }
        }
        public string ParameterName
        {
            get { return _pname; }
        }
        public bool AllowNull
        {
            get { return _allowNull; }
        }
    }
    public class MessageArgumentException : Exception
    {
        String _pname;
        String _ptype;
        Message _msg;

        /// <summary>
        /// The base message is built by the static GenerateMessage before any field is assigned,
        /// because an instance member cannot be used in the base call.
        /// </summary>
        public MessageArgumentException(Message msg, String parameterName, String parameterType)
            : base(GenerateMessage(msg, parameterName, parameterType))
        {
            _msg = msg;
            _pname = parameterName;
            _ptype = parameterType;
        }

        public Message Msg
        {
            get { return _msg; }
        }
        public string ParameterType
        {
            get { return _ptype; }
        }
        public string ParameterName
        {
            get { return _pname; }
        }
        static string GenerateMessage(Message msg, string parameterName, string parameterType)
        {
            // For a message named "M" and parameter "p" of type "t", the text reads: M  Was failed
            // to execute because the parameter 'p' was not assigned with value of type 't'.
            return msg.Name +
                "  Was failed to execute because the parameter '" + parameterName +
                "' was not assigned with value of type '" + parameterType + "'";
        }
    }
    // -------------------------------------------------------------------------------------------------
    [MessageParameterAttribute(PRM_EXE_ENV,typeof(Environment),true)]
    public abstract class Message : ApplicationCommand
    {
        /// <summary>
        /// Declared nullable by the class attribute, so a message run without an environment still
        /// passes SetParameters.
        /// </summary>
        public const string PRM_EXE_ENV = "EXE.ENV";


        object[] _result;
        MessageParameters _prms;

        protected Message(Messenger doc) : base(doc) { }
        public Message() : this(null) { }

        #region Overriden Methods
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // The as-cast makes a value of the wrong type behave like a missing one, and _env
            // keeps whatever the base assigned.
            Environment env = GetValue(PRM_EXE_ENV) as Environment;
            if (env != null)
                _env = env;
        }
        #endregion

        #region Method Utils
        /// <summary>
        /// The collection is stored before it is validated, so _prms already points at the new
        /// parameters even when the loop throws. Only the first failing parameter is reported.
        /// </summary>
        internal void SetParameters(MessageParameters prms)
        {
            _prms = prms;
            MessageArgumentException argEx;
            for (int i = 0; i < _prms.Count; i++)
            {
                MessageParameterAttribute prm = _prms[i];
                if (prm.Value == null && !prm.AllowNull)
                {
                    argEx = new MessageArgumentException(this, prm.ParameterName, prm.ParameterType);
                    throw argEx;
                }
            }
        }
        /// <summary>
        /// Empty hook that subclasses may override to receive raw arguments.
        /// </summary>
        protected internal virtual void SetData(params object[] args) { }
        
        /// <summary>
        /// Returns null in three cases: a null name, no parameters set yet, or an undeclared name.
        /// It also returns null for a declared parameter whose value is null, so callers cannot
        /// tell these cases apart.
        /// </summary>
        protected object GetValue(String parameterName)
        {
            if (parameterName == null)
                return null;
            if (_prms == null)
                return null;
            object value = null;
            parameterName = parameterName.ToLower();
            if(_prms.Contains(parameterName))
                value = _prms[parameterName].Value;
            return value;
        }
        #endregion

        #region  IMessage Members

        /// <summary>
        /// The doc given to the constructor is not used here. This property always returns the
        /// application singleton's Messenger.
        /// </summary>
        public Messenger Document
        {
            get { return ApplicationInstance.Instance.Messenger; }
        }

        #endregion

        #region Internal Command Methods
        /// <summary>
        /// Result has no default value and stays null until something assigns it.
        /// </summary>
        public object[] Result
        {
            get { return _result; }
            set { _result = value; }
        }
        #endregion
    }
    // -------------------------------------------------------------------------------------------------
}
