using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Widgets.ViewModels;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Commands;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
    /// <summary>
    /// The values are implicit (Formatting 0, Data 1), so reordering the members changes their
    /// numbers.
    /// </summary>
    public enum SelectionOrientation
    {
        Formatting,
        Data,
        // Names the grid selector (Layout: selecting for layout/formatting) and the chart use.
        Layout = Formatting,
        // 001's chart migrator: the orientation in which the chart selects data.
        Horizontal = Data
    }
}
