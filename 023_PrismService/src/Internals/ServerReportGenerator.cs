using LanveRel.Visualization.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Service.Internals;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Exceptions;

using Prism.Runtime.Common;

using LanveRel.Visualization.Elements.Documents;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Utils;

using LanveRel.Visualization.Canvas.Common;

namespace Prism.Service.Internals
{
}
