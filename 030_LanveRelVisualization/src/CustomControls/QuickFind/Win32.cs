namespace LanveRel.Visualization.CustomControls.QuickFind
{
    /// <summary>ShowWindow commands used to show the result popup without taking the focus.</summary>
    internal static class Win32
    {
        internal enum SW
        {
            SW_HIDE = 0,
            SW_SHOWNOACTIVATE = 4,
        }
    }
}
