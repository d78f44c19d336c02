/*
 * Chart dialog choices for pie label placement and fill style.
 */
namespace LanveRel.InformationSharing.Dialogs.Chart
{
    public enum PieLabelStyles
    {
        Inside = 1,
        Outside = 2
    }

    public enum FillStyleList
    {
        None = 0,
        Gradient = 1,
        Hatch = 2
    }
}
