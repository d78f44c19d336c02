namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    /// <summary>
    /// Raised for table query events; sender is the raising object.
    /// </summary>
    public delegate void TableQueryEventHandler(object sender, TableQueryEventArgs e);
}
