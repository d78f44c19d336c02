namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
  /// <summary>
  /// Summary description for prismPreview.
  /// </summary>
  public class prismPreview : System.Windows.Forms.PrintPreviewDialog
  {
    public prismPreview()
    {
      // Visual styles are turned on for the dialog's controls and their direct children only;
      // controls nested more deeply are left unchanged.
      for (int i = 0; i < this.Controls.Count; i++)
      {
        Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(this.Controls[i], true);
        for (int l = 0; l < this.Controls[i].Controls.Count; l++)
        {
          Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(this.Controls[i].Controls[l], true);
        }
      }
    }
  }
}
