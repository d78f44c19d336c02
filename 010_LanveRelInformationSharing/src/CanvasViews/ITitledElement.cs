/*
 * Declares a contract for canvas elements that expose a WidgetHeaderPropagator through a read-only
 * HeaderPropagator property, which implementers must provide.
 */
using System.Windows;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using LanveRel.InformationSharing.Widgets.Views;
using System.Windows.Controls;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.CanvasViews.Sheet;

namespace LanveRel.InformationSharing.CanvasViews
{
    public interface ITitledElement
    {
        WidgetHeaderPropagator HeaderPropagator { get; }
    }
}
