using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.Tools
{
}
