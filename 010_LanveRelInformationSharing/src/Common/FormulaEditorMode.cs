/*
 * Formula editor display modes; Expanded, Minimized and Hidden share the values of the first
 * three.
 */
namespace LanveRel.InformationSharing.Common
{
    public enum FormulaEditorMode : short
    {
        SingleLine,
        MultiLine,
        Invisible,
        // Names 004 (AppWindow/FormulaPane.cs) and 022 use.
        Expanded = MultiLine,
        Minimized = SingleLine,
        Hidden = Invisible
    }
}
