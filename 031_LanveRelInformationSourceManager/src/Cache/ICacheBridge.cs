/*
 * Fetches a CalculatedMember using three string keys: dsdid, dimid and id.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.Cache
{
    public interface ICacheBridge
    {
        CalculatedMember GetCalculation(string dsdid, string dimid, string id);
    }
}
