using LanveRel.GridServices;
using LanveRel.InformationSourceManager.Expressions.DataContext;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Returns object, so value-type results arrive boxed and callers must cast.
    /// </summary>
    public interface IPlaceholderResolver
    {
        /// <summary>
        /// Returns value for the specified place holder reference
        /// </summary>
        object GetValue(PlaceholderRef r);
    }
}
