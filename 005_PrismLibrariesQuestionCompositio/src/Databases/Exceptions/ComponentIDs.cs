using System;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Libraries.QuestionComposition.Databases.Exceptions
{
    /// <summary>
    /// Contains a set of standardized component IDs.
    /// </summary>
    /// <remarks>
    /// Typically these IDs will be passed to the <see cref="MissingComponentException"/> upon throwing an exception.
    /// </remarks>
    public class ComponentIDs
    {
        /// <summary>
        /// Not const because the text is built at run time from the brand, so it is an instance
        /// field and needs a ComponentIDs instance, unlike the constants below.
        /// </summary>
        public readonly string ORACLE_CLIENT = BrandStringFormatter.Convert(new string[] {"{0} Oracle Client", Brand.Brand_prism});

        public const string OLEDB8 = "Olap8";
        public const string OLEDB9 = "Olap9";
        public const string ADOMD = "Adomd.Net";
        public const string MSXML6 = "MSXML 6.0";
    }
}
