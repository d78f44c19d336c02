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
        // the names the formula editor (022) uses: Inactive hides it, MakeActive shows the formula
        // without edit buttons, WithFocus edits it
        Inactive = NoFocus,
        MakeActive = InFocus,
        WithFocus = InEditMode,
    }
}
