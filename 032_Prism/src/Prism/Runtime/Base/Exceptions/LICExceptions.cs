/*
 * Defines exceptions for licensing failures and for a component older than a required minimum
 * version. UnsupportedServerVersionException builds its message from the required Version through
 * BrandStringFormatter, filling the product-name slot from the branding resources. Its base class
 * accepts any message that is already formatted.
 */
using System;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using sd = System.Diagnostics;
using sl = System.Linq;
using IO = System.IO;
using st = System.Text;
using co = System.Collections;
using sc = System.Collections.Generic;
using sw = System.Windows;
using sm = System.Windows.Media;
using swd = System.Windows.Documents;
using swi = System.Windows.Ink;
using swc = System.Windows.Controls;
using swin = System.Windows.Input;
using swm = System.Windows.Media;
using swm3 = System.Windows.Media.Media3D;
using swsl = System.Windows.Shapes;

namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Licensing Exceptions.
    /// </summary>
    public class LicenseException : System.Exception
    {
        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Takes a finished message, while the subclass below formats its text from a required Version.
    /// </summary>
    public class UnsupportedVersionException : System.Exception
    {
        public UnsupportedVersionException(string message)
            : base(message)
        {

        }

        private static string GenerateMessage(Version requiredVersion)
        {
            return BrandStringFormatter.Convert(
                "A newer version of {0} is required. {1}{2} Min required version - {3}",
                                    Brand.Brand_prism,
                                    Environment.NewLine,
                                    Environment.NewLine,
                                    requiredVersion.ToString());
        }
    }

    public class UnsupportedServerVersionException : UnsupportedVersionException
    {
        /// <summary>
        /// requiredVersion must not be null, because the message builder calls ToString on it
        /// before the base constructor runs.
        /// </summary>
        public UnsupportedServerVersionException(Version requiredVersion)
            : base(GenerateServerMessage(requiredVersion))
        {
        }

        private static string GenerateServerMessage(Version requiredVersion)
        {
            
            // Placeholders {1} and {2} both take Environment.NewLine, which leaves a blank line
            // before the last part. A requirement of 2.1.0 ends the text with " Min required
            // version - 2.1.0".
            return BrandStringFormatter.Convert(
                "A newer version of {0} is required. {1}{2} Min required version - {3}",
                                    Brand.Brand_dataserver,
                                    Environment.NewLine,
                                    Environment.NewLine,
                                    requiredVersion.ToString());
        }
    }
}
