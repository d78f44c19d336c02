namespace LanveRel.GridServices
{
    /// <summary>
    /// Index of an axis in GridData.GetAxis: GridData puts the rows axis at 0 and the columns axis at 1.
    /// </summary>
    public enum AxisIndex
    {
        Row = 0,
        Column = 1
    }
}
