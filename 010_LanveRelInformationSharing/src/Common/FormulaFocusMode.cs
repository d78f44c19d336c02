namespace LanveRel.InformationSharing.Common
{
    /// <summary>
    /// Focus state of the formula editor, from no focus up to editing.
    /// </summary>
    public enum FormulaFocusMode : short
    {
        NoFocus,
        InFocus,
        InEditMode,
    }
}
