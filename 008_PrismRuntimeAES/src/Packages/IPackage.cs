/*
 * Declares a named, versioned package that builds its Manifest for a given set of supported host
 * application types.
 */
using System;

namespace Prism.Runtime.AES.Packages
{    
    public interface IPackage
    {
        Manifest GetManifest(HostApplicationType supportedHosts);
        string Name { get; }
        string Version { get; }
        HostApplicationType SupportedHosts { get; }
    }
}
