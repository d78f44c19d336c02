/*
 * Callback signature that passes a single color when the theme updates.
 */
using System.Drawing;

namespace LanveRel.InformationSharing.Commands
{
    public delegate void ThemeUpdatedDelegate(Color color);
}
