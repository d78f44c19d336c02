/*
 * Each match test sits at an even value, with its N-negation right after it.
 */
namespace LanveRel.InformationSourceManager.Tools
{
    public enum FilterByLabelTypes { Contains, NContains, StartsWith, NStartWith, EndsWith, NEndsWith, Equals, NEquals }
}
