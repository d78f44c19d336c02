/*
 * Declares a view's visible height, width and area.
 */
using System.Windows;

namespace LanveRel.InformationSourceWizard.Views
{
    public interface IScalable
    {
        double GetVisibleHeight();
        double GetVisibleWidth();
        Size
            GetVisibleArea();
    }
}
