/*
 * Callback signature passing the NamedStyles object when styles update.
 */
using LanveRel.InformationSharing.Tools.TemplateStyles;

namespace LanveRel.InformationSharing.Commands
{
    public delegate void NamedStyleUpdatedDelegate(NamedStyles nStyles);
}
