/*
 * Maps a region's expanded text to its collapsed form.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Regions
{
    public interface ICollapsedTextProvider
    {
        string GetCollapsedText(string expandedText);
    }
}
