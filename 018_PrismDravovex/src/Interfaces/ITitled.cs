namespace Prism.Dravovex.Interfaces
{
    /// <summary>
    /// Internal contract reporting a title's integer height and whether it shows.
    /// </summary>
    internal interface ITitled
    {
        int TitleHeight { get; }
        bool TitleVisible { get; }
    }
}
