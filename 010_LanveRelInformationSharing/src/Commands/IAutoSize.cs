/*
 * Context whose auto-size mode can be read and set.
 */
using Prism.Runtime.Base;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    public interface IAutoSize : IContext
    {
        AutoSizeTypes AutoSize { get; set; }
    }
}
