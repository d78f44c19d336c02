using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.DataFormatting
{
}
