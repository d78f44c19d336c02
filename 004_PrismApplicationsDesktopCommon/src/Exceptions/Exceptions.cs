/*
 * Defines two exception types for the desktop application layer: one for a failed or repeated
 * creation of the application instance and one for a problem with application arguments. Each type
 * offers only a parameterless constructor and one that takes a message. Neither adds data beyond
 * what Exception already carries, so callers tell them apart only by type.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Forms;
using LanveRel.InformationSharing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization.Canvas.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using Prism.Applications.Desktop.Common.AppWindow.Viewer;
using Prism.Libraries.QuestionComposition.UalClient;
using System.IO.Pipes;
using Prism.Applications.Desktop.Common.Controls;
using System.Windows.Threading;
using Prism.Service.Migration;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Libraries.QuestionComposition;

namespace Prism.Applications.Desktop.Common.Exceptions
{
	/// <summary>
	/// Exception which is thrown when we try to create the AppInstance Twice
	/// </summary>
	public class ApplicationCreationException : Exception
	{
		public ApplicationCreationException()
			: base()
		{ }

		public ApplicationCreationException(string message)
			: base(message)
		{ }
	}
	/// <summary>
	/// Has the same two constructors as ApplicationCreationException but is a separate type, so
	/// catch blocks can treat argument problems apart from creation problems.
	/// </summary>
	public class ApplicationArgsException : Exception
	{
		public ApplicationArgsException()
			: base()
		{ }

		public ApplicationArgsException(string message)
			: base(message)
		{ }
	}

}
