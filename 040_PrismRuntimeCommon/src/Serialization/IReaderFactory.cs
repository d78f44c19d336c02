namespace Prism.Runtime.Common.Serialization
{
    /// <summary>
    /// Gives an <see cref="AbstractReader"/> the reader for a child element type.
    /// </summary>
    public interface IReaderFactory
    {
        IReader CreateReader(string type);
    }
}
