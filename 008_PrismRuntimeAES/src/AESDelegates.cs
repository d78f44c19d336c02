using System;
using Prism;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES
{
    /// <summary>
    /// Represents the method that will handle a cancelable command event
    /// </summary>
    public delegate void CancelableCommandHandler(ICommand cmd, CancelableEventArgs e);

    /// <summary>
    /// This enum defines which object can handle a given command
    /// </summary>
    public enum CommandHandlerType  
    {
        /// <summary>
        /// Context command - implement IContextCommand
        /// </summary>
        Context,
        /// <summary>
        /// Document command - implement IDocCommand
        /// </summary>
        Document, 
        /// <summary>
        /// Widget/contoller command - implement IWidgetCommand
        /// </summary>
        Template,
        /// <summary>
        /// Handler created by the host for a command it names itself; kept in no list
        /// </summary>
        UserDefined,
        // Other names callers use.
        Contexted = Context

    }

    /// <summary>
    /// Handles an event that carries an environment.
    /// </summary>
    public delegate void EnvironmentHandler(Environment environment);

    /// <summary>
    /// Handles document events with the sender and document event data.
    /// </summary>
    public delegate void DocumentEventHandler(object sender, DocumentEventArgs args);

    /// <summary>
    /// Handles package events raised by an application instance.
    /// </summary>
    public delegate void PackageEventHandler(ApplicationInstance sender, PackageEventArgs args);
}
