namespace Prism.Runtime.Common.Graphs
{
    /// <summary>
    /// A class that contains the weight of the edge.
    /// This class is necessary to freedom the implementation of the edge weight by indicating int or any built in type
    /// </summary>
    public class EdgeWeight
    {
        /// <summary>
        /// Standard edge costs for join paths: Min is the cheapest, Duplicate dearer, Excessive dearest.
        /// </summary>
        public enum Weights
        {
            Min = 1,
            Duplicate = 10,
            Excessive = 100
        }

        /// <summary>
        /// Since EdgeWeight is a class, edges that share an instance all see a change to Value.
        /// </summary>
        public int Value { get; set; }

        public EdgeWeight(int value)
        {
            this.Value = value;
        }

     }
}
