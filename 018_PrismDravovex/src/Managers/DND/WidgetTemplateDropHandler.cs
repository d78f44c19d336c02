namespace Prism.Dravovex.Managers.DND
{
    /// <summary>
    /// Fires when WidgetTemplate is dropped 
    /// </summary>
    public delegate void WidgetTemplateDropHandler(object sender, WidgetTemplatetArgs e);
}
