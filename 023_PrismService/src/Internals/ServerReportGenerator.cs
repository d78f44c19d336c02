using LanveRel.InformationSharing.Documents;
using Prism.Service.Internals;
using LanveRel.Visualization.Canvas;

using Prism.Runtime.Common;

using LanveRel.Visualization.Canvas.Interfaces;

using LanveRel.Visualization.Canvas.Common;

namespace Prism.Service.Internals
{
}
