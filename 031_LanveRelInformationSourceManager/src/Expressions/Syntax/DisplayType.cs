/*
 * Display modes numbered 0 to 7; MixedCompact equals ToolTip, which is 4.
 */
namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
    public enum DisplayType { Name, Description, IntelliMember, IntelliParameter, ToolTip, ToolTipForm, CodeSnippetFull, CodeSnippetShort, MixedCompact = ToolTip }
}
