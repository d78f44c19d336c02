using System.Drawing.Imaging;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
}
