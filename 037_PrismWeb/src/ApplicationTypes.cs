using System;

namespace Prism.Web
{
    /// <summary>
    /// Types of web applications that are registered with this server
    /// </summary>
    [Flags]
    public enum ApplicationTypes : int
    {
        Invalid                 = 0,
        Shared                  = (1 << 0),
        Management              = (1 << 1 | Shared),
        Dashboard               = (1 << 2 | Shared),
        Embedded                = (1 << 3 | Shared),

        /// <summary>
        /// Builds of bootstraps and app manifests
        /// </summary>
        Bootstrap               = (1 << 6),

        /// <summary>
        /// ExtJS4 of ExtJS compatible clients
        /// </summary>
        ExtJS                   = (1 << 7),

        /// <summary>
        /// Management, dashboard and embedded applications
        /// </summary>
        All                     =  Management | Dashboard | Embedded
    }
}
