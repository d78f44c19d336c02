/*
 * Names the grid's sort-direction icon resources; the private constructor blocks instantiation.
 */
namespace Prism.Runtime.Common.Resources
{
    public class GridImageLocations
    {
        private GridImageLocations() { }
            
        public static string SortAscending = "Grid.SortAscending.png";
        public static string SortDescending = "Grid.SortDescending.png";
    }
}
