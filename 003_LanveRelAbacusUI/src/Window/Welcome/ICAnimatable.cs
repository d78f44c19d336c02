namespace LanveRel.Abacus.UI.Window.Welcome
{
    /// <summary>
    /// A welcome-screen canvas element that runs its own animation, which can be started, paused,
    /// continued and rolled back.
    /// </summary>
    public interface ICAnimatable
    {
        void StartAnimation();
        void PauseAnimation();
        void ContinueAnimation();
        void RollbackFromAnimation();
    }
}
