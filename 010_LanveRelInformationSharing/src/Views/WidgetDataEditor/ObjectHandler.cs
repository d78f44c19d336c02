namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    /// <summary>
    /// A method taking one object; WidgetDataEditorControl.SetWidget marshals itself to the UI
    /// thread through it (Control.Invoke).
    /// </summary>
    public delegate void ObjectHandler(object value);
}
