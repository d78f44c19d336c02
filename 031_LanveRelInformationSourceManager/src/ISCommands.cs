/*
 * Byte command codes 1, 2, 3, 5, 6, 7 and 10, with none at 0. The other names share these values,
 * so for example Reload equals Refresh.
 */
namespace LanveRel.InformationSourceManager
{
    public enum ISCommands : byte { EditSource=1, AddDataSource=2, Connect=3, Disconnect=5, Synchronize=6, Import=7, Refresh=10,
        // Other names callers use.
        EditDatasource=EditSource, AddDatasource=AddDataSource, OpenConnection=Connect, CloseConnection=Disconnect, MergeDatasources=Synchronize, ImportContent=Import, ImportDataSource=Import, RefreshISMetadata=Refresh, Reload=Refresh, ReplaceEmbeddedContentCommand=Synchronize };
}
