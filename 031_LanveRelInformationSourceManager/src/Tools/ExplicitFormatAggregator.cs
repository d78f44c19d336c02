using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Elements;

namespace LanveRel.InformationSourceManager.Tools
{
}
