namespace Prism.Service.Migration
{
    using LanveRel.InformationSharing.Documents;

    public partial class WidgetMigratorBase<TInputWidget, TOutputWidget>
        where TInputWidget : ElementDocument
        where TOutputWidget : WidgetDocumentX
    {
        /// <summary>
        /// Copies what every widget shares: its title, whether the title (canvas header) shows, its
        /// place on the sheet and its size (GetWidgetSize, which selector migrators override).
        /// Runs before SetTitleStyle, which reads ShowTitle.
        /// </summary>
        protected virtual void SetCommonAttributes(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
            serviceWidget.Title = desktopWidget.Title;
            serviceWidget.ShowTitle = desktopWidget.IsCanvasHeaderEnabled;
            serviceWidget.SetLocation(desktopWidget.Location, false);
            serviceWidget.SetSize(GetWidgetSize(desktopWidget), false);
        }
    }
}
