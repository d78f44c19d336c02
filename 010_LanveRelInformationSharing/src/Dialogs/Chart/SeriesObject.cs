using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// Item placed in series selector lists. Key identifies the series and caption is what the list
    /// shows.
    /// </summary>
    internal class SeriesObject
    {
        internal string key;
        internal string caption;
        internal object Value;
        internal bool IsAllSeries = false;
        internal SeriesChartType seriesType;
        /// <summary>
        /// Override for what is in the ComboBox or ListBox
        /// </summary>
        public override string ToString()
        {
            // A null caption shows as an empty entry.
            return caption;
        }
    }
}
