namespace Prism.Runtime.Common.Controls.Interfaces
{
    /// <summary>
    /// A window whose caption carries a sub-title line (SubText) drawn by DrawSubTitle.
    /// </summary>
    public interface ISubTitled
    {
        string SubText { get; set; }
        void DrawSubTitle(System.Drawing.Graphics g);
    }
}
