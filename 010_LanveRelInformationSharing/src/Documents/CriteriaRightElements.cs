/*
 * Kinds of right-hand criterion operand: measured value, number or text.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum CriteriaRightElements
    {
        MeasuredValue = 0x01,
        NumericBox = 0x02,
        TextBox = 0x03
    }
}
