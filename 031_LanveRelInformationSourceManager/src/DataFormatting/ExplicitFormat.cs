using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.History;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.DataFormatting
{
}
