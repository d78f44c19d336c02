/*
 * Event payload for dashboard errors. It adds a user-facing message and an internal message to the
 * base event, and it marks itself as an error. Newtonsoft serializes all public members, and XML
 * serialization writes the three properties as attributes.
 */
using System;
using Newtonsoft.Json;

namespace Prism.Service
{
  [Serializable, JsonObject(MemberSerialization.OptOut)]
  public class DashboardErrorEventArgs : DashboardEventArgs
  {
    public DashboardErrorEventArgs(string eventName, string errorMessage, string internalError) : base(eventName)
    {
      this.IsError = true;
      this.Name = eventName;
      this.ErrorMessage = errorMessage;
      this.InternalErrorMessage = internalError;
    }

    [System.Xml.Serialization.XmlAttribute]
    public bool IsError { get; set; }

    [System.Xml.Serialization.XmlAttribute]
    public string ErrorMessage { get; set; }

    [System.Xml.Serialization.XmlAttribute]
    public string InternalErrorMessage { get; set; }

  }
}
