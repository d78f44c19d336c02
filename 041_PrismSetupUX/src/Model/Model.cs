/*
 * Wraps the WiX BootstrapperApplication so callers reach its Command and Engine through one
 * object. It also adds two values fixed per instance: the executing assembly's file version, read
 * lazily, and a GUID created with the Model.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Prism.Setup.UX.Model
{
	public class Model
	{
		private Version _version;

		private Guid _installationGuid = Guid.NewGuid();

		public BootstrapperApplication Bootstrapper
		{
			get;
			private set;
		}

		public Command Command
		{
			get
			{
				return Bootstrapper.Command;
			}
		}

		public Engine Engine
		{
			get
			{
				return Bootstrapper.Engine;
			}
		}

		public Version Version
		{
			get
			{
				if (_version == null)
				{
					// Read once per Model and cached. new Version throws if the file version is
					// missing or is not dotted numeric text.
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
					_version = new Version(versionInfo.FileVersion);
				}
				return _version;
			}
		}

		public string InstallationGuid => _installationGuid.ToString();

		public Model(BootstrapperApplication bootstrapper)
		{
			Bootstrapper = bootstrapper;
		}
	}
}
