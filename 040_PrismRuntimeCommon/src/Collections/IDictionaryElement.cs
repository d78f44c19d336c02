namespace Prism.Runtime.Common.Collections
{
    /// <summary>
    /// An element of a <see cref="DictionaryBase"/>: the dictionary files it under its Key.
    /// </summary>
    public interface IDictionaryElement
    {
        object Key { get; }
    }
}
