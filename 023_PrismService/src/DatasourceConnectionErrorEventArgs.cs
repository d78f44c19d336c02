/*
 * Error event raised when a connection to a datasource cannot be established; it carries the
 * datasource's id and title along with the formatted error text.
 */
using System;
using Newtonsoft.Json;
using Prism.Service.Widgets;
using Prism.Service.Management.Resources;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Service
{
  [Serializable, JsonObject(MemberSerialization.OptOut)]
  public class DatasourceConnectionErrorEventArgs : DashboardErrorEventArgs
  {
    public const string EventName = "Error_EstablishConnection";

    /// <summary>
    /// The user message fills the resource format string with the datasource title and server, and
    /// the exception's message becomes the internal error; dsdoc and ex are both dereferenced, so
    /// neither may be null.
    /// </summary>
    public DatasourceConnectionErrorEventArgs(DataSourceDocument dsdoc, Exception ex) 
    : base(EventName, string.Format(EventStrings.Error_EstablishConnection, dsdoc.Title, dsdoc.Server), ex.Message)
    {
      DatasourceId = dsdoc.DID;
      DatasourceTitle = dsdoc.Title;
    }

    [System.Xml.Serialization.XmlAttribute]
    public string DatasourceTitle { get; set; }

    [System.Xml.Serialization.XmlAttribute]
    public string DatasourceId { get; set; }
  }
}
