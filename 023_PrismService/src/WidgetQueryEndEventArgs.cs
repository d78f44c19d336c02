/*
 * Payloads for the end of a widget query. The success form carries selection, data and a hash. The
 * error form sets those to null and adds an IsError flag, a message and an internal message.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetQueryEndEventArgs : WidgetEventArgs
    {
        /// <summary>
        /// The event name comes from the caller, unlike most widget events here, which fix their
        /// own name.
        /// </summary>
        public WidgetQueryEndEventArgs(string eventName, string did, string id, object selection, object data, string hash)
            : base(eventName, did, id)
        {
            this.data = data;
            this.hash = hash;
            this.Selection = selection;
        }
       
        [XmlAttribute]
        public object Selection { get; set; }

        [XmlAttribute]
        public string hash { get; set; }

        [XmlAttribute]
        public object data { get; set; }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetQueryErrorEventArgs : WidgetQueryEndEventArgs
    {
        /// <summary>
        /// No data, selection or hash; internalError is kept as InternalErrorMessage.
        /// </summary>
        public WidgetQueryErrorEventArgs(string eventName, string widgetdid, string widgetid, string errorMessage, string internalError)
            : base(eventName, widgetdid, widgetid, null, null, null)
        {
            this.IsError = true;
            this.Name = eventName;
            this.ErrorMessage = errorMessage;
            this.InternalErrorMessage = internalError;
        }

        [XmlAttribute]
        public bool IsError { get; set; }

        [XmlAttribute]
        public string ErrorMessage { get; set; }

        [XmlAttribute]
        public string InternalErrorMessage { get; set; }
    }
}
