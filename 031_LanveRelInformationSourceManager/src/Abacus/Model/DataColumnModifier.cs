using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
}
