/*
 * Date period units day, month and year, valued 1, 3 and 5.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum DatePeriod
    {
        Day = 1,
        Month = 3,
        Year = 5
    }
}
