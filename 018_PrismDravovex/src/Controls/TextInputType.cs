namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Determines Decorated TextBox allowed input type.
    /// </summary>
    public enum TextInputType
    {
        /// <summary>
        /// Any characters.
        /// </summary>
        All,
        /// <summary>
        /// Only numeric characters.
        /// </summary>
        Numeric,
        /// <summary>
        /// Only integer numbers.
        /// </summary>
        Integers,
        /// <summary>
        /// Only natural numbers.
        /// </summary>
        Naturals = 4,
        /// <summary>
        /// Only positive numbers.
        /// </summary>
        Positives,
        /// <summary>
        /// Only negative numbers.
        /// </summary>
        Negatives,
        /// <summary>
        /// Only non-negative numbers.
        /// </summary>
        NonNegativeIntegers
    }
}
