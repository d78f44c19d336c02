/*
 * Exception whose message says the given cloud name could not be located, with a brand string
 * filling the first placeholder.
 */
using System;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
    public class CloudNotFoundException : Exception
    {
        public CloudNotFoundException(string cloudName)
            : base(BrandStringFormatter.Convert("Could not locate the {0}: '{1}'", Brand.Brand_rennetia, cloudName))
        {
        }
    }
}
