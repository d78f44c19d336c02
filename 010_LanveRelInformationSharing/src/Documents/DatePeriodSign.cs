/*
 * Direction a date period moves: add or subtract, valued 1 and 3.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum DatePeriodSign
    {
        Add = 1,
        Substract = 3
    }
}
