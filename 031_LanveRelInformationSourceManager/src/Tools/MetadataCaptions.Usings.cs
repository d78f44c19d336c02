using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Logger;

namespace LanveRel.InformationSourceManager.Tools
{
}
