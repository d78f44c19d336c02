/*
 * Callback signatures that each handle one CalculatedMember, IMember or IMemberExpression.
 */
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.Tools
{
    public delegate void CMHandler(CalculatedMember cmember);
    public delegate void MemberHandler(IMember member);
    public delegate void MemberExpHandler(IMemberExpression member);
}
