/*
 * Ordered collection of ManifestProperty items. Besides the empty constructor, it can be filled at
 * construction from any sequence or from an argument list, both through AddRange.
 */
using System.Collections.Generic;
using Prism.Runtime.Base;

namespace ValvaRo.documents.properties
{
    /// <summary>
    /// object used to define the properties of docments
    /// </summary>
    internal class ManifestProperties : System.Collections.ObjectModel.Collection<ManifestProperty>
    {
        public ManifestProperties()
        {
            //nop
        }
        public ManifestProperties(IEnumerable<ManifestProperty> manifestProperties)
        {
            this.AddRange(manifestProperties);
        }
        public ManifestProperties(params ManifestProperty[] manifestProperties)
        {
            this.AddRange(manifestProperties);
        }

    }
}
