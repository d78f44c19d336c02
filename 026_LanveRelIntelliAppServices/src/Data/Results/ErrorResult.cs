/*
 * A result that carries an error instead of data. It records an error type and message plus the
 * type, message and stack trace of any exception. These round-trip through an attribute
 * dictionary, and every data query on it finds nothing.
 */
namespace LanveRel.IntelliAppServices.Data.Results
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using LanveRel.IntelliAppServices.Data.Panels.Items;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Libraries.QuestionComposition.UalClient;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.Online;

	[Serializable]
	public class ErrorResult : Result, IErrorResult
	{
        /// <summary>
        /// These fields are excluded from binary serialization. The XmlAttribute properties below
        /// and the GetAttributes/Deserialize pair carry them instead.
        /// </summary>
        [NonSerialized]
        private int _errorType = 0;
        [NonSerialized]
        private string _errorMessage = string.Empty;
        [NonSerialized]
        private string _exceptionType = string.Empty;
        [NonSerialized]
        private string _exceptionMessage = string.Empty;
        [NonSerialized]
        private string _exceptionStack = string.Empty;

        public ErrorResult(WidgetData host)
            : base(host)
        { }


        /// <summary>
        /// qerror must not be null. The numeric error type is its Type enum cast to int. The three
        /// exception fields keep their empty-string defaults when the query error has no exception.
        /// </summary>
        public ErrorResult(WidgetData host, QueryError qerror)
            : this(host)
        {
            PrismNullArgumentException.VerifyNotNull(qerror, "qerror");
            _errorMessage = IobjectTools.GetStringValue(qerror.Message);
            _errorType = (int)qerror.Type;
            if (qerror.Exception != null)
            {
                _exceptionType = qerror.Exception.GetType().ToString();
                _exceptionMessage = IobjectTools.GetStringValue(qerror.Exception.Message);
                _exceptionStack = IobjectTools.GetStringValue(qerror.Exception.StackTrace);
            }
        }


        /// <summary>
        /// Marks the error type as -1, unlike the QueryError constructor, which copies the enum
        /// value. The message is stored as given, even if null. A null exception leaves the
        /// exception fields empty.
        /// </summary>
        public ErrorResult(WidgetData host, string message, Exception exception)
            : this(host)
        {
            _errorMessage = message;
            _errorType = -1;
            if (exception != null)
            {
                _exceptionType = exception.GetType().ToString();
                _exceptionMessage = IobjectTools.GetStringValue(exception.Message);
                _exceptionStack = IobjectTools.GetStringValue(exception.StackTrace);
            }
        }

        /// <summary>
        /// Public get/set pairs let XmlSerializer write and restore these values as attributes.
        /// </summary>
        [XmlAttribute]
        public string ExceptionType
        {
            get { return _exceptionType; }
            set { _exceptionType = value; }
        }

        [XmlAttribute]
        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
            set { _exceptionMessage = value; }
        }

        [XmlAttribute]
        public string ExceptionStack
        {
            get { return _exceptionStack; }
            set { _exceptionStack = value; }
        }

        [XmlAttribute]
        public int ErrorType
        {
            get { return _errorType; }
            set { _errorType = value; }
        }

        [XmlAttribute]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// An error holds no data, so nothing intersects and nothing is reported missing. The
        /// result is always false.
        /// </summary>
        public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
        {
            missing = Enumerable.Empty<object>();
            intersection = Enumerable.Empty<object>();
            return false;
        }

        public override bool Contains(SetItem dataItem, object data)
        {
            return false;
        }

        public override bool Contains(SetItem dataItem, IEnumerable<object> data)
        {
            return false;
        }

        public override IEnumerable<object> GetData(SetItem dataItem)
        {
            return Enumerable.Empty<object>();
        }

        /// <summary>
        /// Reports false, so an error result counts as non-empty even though GetData yields
        /// nothing.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Expects the same keys that GetAttributes writes: type, msg, extype, exmsg and exstack.
        /// The Dictionary indexer throws KeyNotFoundException if any key is absent.
        /// </summary>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);
            _errorType = IobjectTools.GetIntValue(attributes["type"]);
            _errorMessage = attributes["msg"];
            _exceptionType = attributes["extype"];
            _exceptionMessage = attributes["exmsg"];
            _exceptionStack = attributes["exstack"];
        }

        /// <summary>
        /// Uses Dictionary.Add, so this throws if the base call or a caller has already put any of
        /// these keys in the dictionary.
        /// </summary>
        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            attributes.Add("msg", _errorMessage);
            attributes.Add("type", IobjectTools.GetStringValue(_errorType));
            attributes.Add("extype", _exceptionType);
            attributes.Add("exmsg", _exceptionMessage);
            attributes.Add("exstack", _exceptionStack);
        }
	}
}
