namespace Prism.Runtime.Base.ObjectModel
{
    /// <summary>
    /// Settings the runtime gives its internal models.
    /// </summary>
    public static class RuntimeInternal
    {
        /// <summary>
        /// Internal models are built on worker threads and the UI thread alike, so they own no
        /// thread.
        /// </summary>
        public static ThreadContextType ThreadContextType
        {
            get { return ThreadContextType.None; }
        }
    }
}
