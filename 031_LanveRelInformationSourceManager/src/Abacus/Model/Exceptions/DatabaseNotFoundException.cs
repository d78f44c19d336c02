/*
 * Exception whose message says the given db could not be located, with a brand string filling the
 * first placeholder.
 */
using System;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
    public class DatabaseNotFoundException : Exception
    {
        public DatabaseNotFoundException(string db)
            : base(BrandStringFormatter.Convert("Could not locate the {0}: '{1}'", Brand.Brand_rennetia, db))
        {
        }
    }
}
