/*
 * Label formats: currency, scientific and percent, each also rounded, or none.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public enum LabelsFormat
    {
        Currency,
        CurrencyRounded,
        Scientific,
        ScientificRounded,
        Precent,
        PrecentRounded,
        None,
    }
}
