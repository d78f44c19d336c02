namespace Prism.Dravovex.Functions
{
    /// <summary>
    /// Interface that should be implemented by function objects.
    /// </summary>
    public interface IFunc
    {
        /// <summary>
        /// Maps one input value to one output value.
        /// </summary>
        double GetValue(double input);
    }
}
