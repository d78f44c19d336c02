namespace Prism.Runtime.Common.Collections
{
    /// <summary>
    /// Kind of change reported by the OnModified events of the keyed collections.
    /// </summary>
    public enum ModificationType
    {
        Insert,
        Remove,
        Replace,
        // Other names callers use: an item set under an existing key, an item added.
        ItemSet = Replace,
        ItemAdded = Insert
    }

    public delegate void DictionaryEventHandler(DictionaryEventArgs e);

    public delegate void CollectionEventHandler(CollectionEventArgs e);
}
