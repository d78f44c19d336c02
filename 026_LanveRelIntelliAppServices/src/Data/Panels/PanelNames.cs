namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// The fixed panel names the builders look panels up by (the Name constants of the panels).
    /// </summary>
    public static class PanelNames
    {
        public const string BG = BgPanel.Name;
        public const string ROWS = RowsPanel.Name;
        public const string COLUMNS = ColumnsPanel.Name;
        public const string MEASURES = MeasuresPanel.Name;
    }
}
