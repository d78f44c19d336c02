using System.Windows;
using LanveRel.InformationSharing.Widgets.EmptyWidget;
using LanveRel.InformationSharing.Widgets.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel.Collections;
using LanveRel.InformationSharing.Transitions;
using LanveRel.InformationSharing.Widgets.Views;
using Prism.Runtime.Base.Enumerations;
using System.Windows.Controls;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.CanvasViews.Sheet;

namespace LanveRel.InformationSharing.CanvasViews
{
    /// <summary>
    /// Implemented by canvas elements that expose a header propagator. It is read-only.
    /// </summary>
    public interface ITitledElement
    {
        WidgetHeaderPropagator HeaderPropagator { get; }
    }
}
