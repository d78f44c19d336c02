using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel {
/// <summary>
/// Date part widget dateitem types.
/// </summary>
    public enum WidgetDateItemType {
        Data,
        Metadata,
    }
}
