// Stand-in for NQuery.Abacus (the product's NQuery extension): default logical -> physical name mapping.
using System;
using Prism.Runtime.Base.Tools;

namespace NQuery.Abacus
{
    /// <summary>
    /// Maps a logical name to the physical name a cube of the given version stores it under
    /// (StringTools.GetPhysical); without a version the current mapping is used.
    /// </summary>
    public class BasicPhysicalNameConverter : IStringManipulator
    {
        public BasicPhysicalNameConverter(Version cloudVersion)
        {
            CloudVersion = cloudVersion;
        }

        public Version CloudVersion { get; set; }

        public string Manipulate(string text)
        {
            return CloudVersion == null ? StringTools.GetPhysicalName(text) : StringTools.GetPhysical(CloudVersion, text);
        }
    }
}
