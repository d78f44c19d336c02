/*
 * An IDocument that holds an array of DataSourceDocument objects and a list of IDatasourceConsumer
 * objects.
 */
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSourceManager
{
    public interface IDataHost : IDocument
    {
        DataSourceDocument[] DataSources { get; }
        List<IDatasourceConsumer> DatasourceConsumers { get; }
    }
}
