using Abacus = LanveRel.InformationSourceManager.Abacus.DAL.Abacus;
using Prism.Runtime.Base.Attributes;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
}
