namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// A view model that shows a busy state while AbacusTools runs a server call on its behalf.
    /// </summary>
    public interface IBusy
    {
        bool IsBusy { get; set; }
    }
}
