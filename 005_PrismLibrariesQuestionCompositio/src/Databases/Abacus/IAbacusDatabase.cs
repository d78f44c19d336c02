namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    /// <summary>
    /// A storage database kept on an Abacus (ElastiCube / MonetDb) server.
    /// </summary>
    public interface IAbacusDatabase : IStorageDatabase
    {
    }
}
