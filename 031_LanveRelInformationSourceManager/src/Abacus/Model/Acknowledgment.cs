
namespace LanveRel.InformationSourceManager.Abacus.Model
{
}
