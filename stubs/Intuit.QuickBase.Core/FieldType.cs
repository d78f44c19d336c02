// Stand-in for the Intuit QuickBase SDK (Intuit.QuickBase.Core.FieldType): the type of a QuickBase column.
namespace Intuit.QuickBase.Core
{
    public enum FieldType
    {
        Text,
        Numeric,
        Currency,
        Percent,
        NumericRating,
        NumericPercent,
        Date,
        TimeStamp,
        TimeOfDay,
        Duration,
        Checkbox,
        PhoneNumber,
        Email,
        ValueSet,
        Formula,
        FormulaText,
        FormulaDouble,
        FormulaTimeOfDay,
        FormulaToUser,
        Myversion,
        Proxy
    }
}
