using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Datasources.Abacus;
using LanveRel.InformationSourceManager.Datasources.PrismICE;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Arg;
using Prism.Runtime.Base.Logger;

namespace LanveRel.InformationSourceManager.Tools
{
}
