/*
 * Five type groups, numbered from Mathematic 0 to Misc 4.
 */
namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
    public enum TypeGroup { Mathematic, Textual, Conditional, DateTime, Misc }
}
