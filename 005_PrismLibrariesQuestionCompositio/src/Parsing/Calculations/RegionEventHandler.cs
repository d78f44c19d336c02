/*
 * Handler signature for events that report a formula string region.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    public delegate void RegionEventHandler(object sender, FormulaStringRegion region);
}
