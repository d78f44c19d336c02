namespace LanveRel.GridServices.Appearance
{
    [System.FlagsAttribute]
    public enum RangeFormatModification : short
    {
        /// <summary>
        /// Combine modifications with |. Any is its own bit, 1024, not the union of the others.
        /// </summary>
        None = 0,
        FontName = 1,
        FontSize = 2,
        FontStyle = 4,
        ForeColor = 8,
        BackColor = 16,
        
        Alignment = 32,
        Borders = 64,
        Mask = 128,
        Grouping = 256,

        BorderColor = 512,
        Any = 1024,

        // other names of the flags above, used by the formats templates
        Font = FontName | FontSize | FontStyle,
        MultiColor = 2048,
    }
}
