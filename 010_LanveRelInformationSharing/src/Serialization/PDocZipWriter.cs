using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Writer of Prism document files (*.psm); supplies the title shown in the Open/Save dialog filters.
    /// </summary>
    public class PDocZipWriter
    {
        /// <summary>
        /// Gets the file-type title of Prism documents, e.g. "Prism Documents".
        /// </summary>
        public static string GetTitle()
        {
            return BrandStringFormatter.Convert("{0} Documents", Brand.Brand_prism);
        }
    }
}
