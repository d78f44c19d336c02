/*
 * Chart query result that carries an error instead of data. The constructor copies a QueryError's
 * message, type and exception details into fields, which are exposed as XML attributes.
 * GetAttributes writes those fields and Deserialize reads them back under the short keys msg,
 * type, extype, exmsg and exstack. IsEmpty is always false, so an error result is never treated as
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Serialization;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Tools;

namespace Prism.Service.Widgets.Data
{
    [Serializable]
    public class ChartQueryErrorResult : ChartQueryResult, IErrorResult
    {
        /// <summary>
        /// These fields are marked NonSerialized and are skipped by runtime serialization; the
        /// attribute dictionary is what carries them.
        /// </summary>
        [NonSerialized]
        private int _errorType;
        [NonSerialized]
        private string _errorMessage = string.Empty;
        [NonSerialized]
        private string _exceptionType = string.Empty;
        [NonSerialized]
        private string _exceptionMessage = string.Empty;
        [NonSerialized]
        private string _exceptionStack = string.Empty;

        public ChartQueryErrorResult(WidgetData host) : base(host) { }
        public ChartQueryErrorResult(WidgetData host, obj data, QueryError qerror) : base(host, data)
        {
            // A null error becomes an Unexpected QueryError with a generic exception, so the
            // message, type and exception fields all get filled.
            if (qerror == null)
            {
                qerror = new QueryError("Unexpected Error. Query Error is not defined.", QueryErrorType.Unexpected, new Exception("Unexpected Error"));
            }

            _errorMessage = qerror.Message.GetStringValue();
            // The enum is stored as its int value. GetAttributes writes it as a string, and
            // Deserialize parses it back with GetIntValue.
            _errorType = (int)qerror.Type;

            // Without an exception, the three exception fields keep their empty-string defaults.
            if (qerror.Exception != null)
            {
                _exceptionType = qerror.Exception.GetType().ToString();
                _exceptionMessage = qerror.Exception.Message.GetStringValue();
                _exceptionStack = qerror.Exception.StackTrace.GetStringValue();
            }
        }

        [XmlAttribute]
        public string ExceptionType
        {
            get 
            { 
                return _exceptionType; 
            }
            set
            {
                _exceptionType = value;
            }
        }
        [XmlAttribute]
        public string ExceptionMessage
        {
            get 
            { 
                return _exceptionMessage; 
            }
            set
            {
                _exceptionMessage = value;
            }

        }
        [XmlAttribute]
        public string ExceptionStack
        {
            get
            {
                return _exceptionStack;
            }
            set
            {
                _exceptionStack = value;
            }
        }
        [XmlAttribute]
        public int ErrorType
        {
            get
            {
                return _errorType;
            }
            set
            {
                _errorType = value;
            }
        }
        [XmlAttribute]
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
            }
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the keys written by GetAttributes. The Dictionary indexer throws
        /// KeyNotFoundException if any of the five keys is absent.
        /// </summary>
        public override void Deserialize(System.Xml.XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);

            _errorType = attributes["type"].GetIntValue();
            _errorMessage = attributes["msg"];
            _exceptionType = attributes["extype"];
            _exceptionMessage = attributes["exmsg"];
            _exceptionStack = attributes["exstack"];
        }

        /// <summary>
        /// Dictionary.Add throws if a key already exists, so base.GetAttributes must not add msg,
        /// type, extype, exmsg or exstack.
        /// </summary>
        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);

            attributes.Add("msg", _errorMessage);
            attributes.Add("type", _errorType.GetStringValue());

            attributes.Add("extype", _exceptionType);
            attributes.Add("exmsg", _exceptionMessage);
            attributes.Add("exstack", _exceptionStack);
        }
    }
}
