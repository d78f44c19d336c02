using System;
using System.Linq;

using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Managers;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
	/// <summary>
	/// For each settings object (normally derived from <see cref="EnvSettingsBase"/>) you 
    /// must declare it using this attribute.
	/// The framework will complete the required registration using reflection
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class DeclareEnvSettingsAttribute : PackageTypesAttributes
	{
        /// <summary>
        /// Kept at All only until the constructor overwrites it; every constructor takes an
        /// explicit host set.
        /// </summary>
        private PrismEnvironmentType _supportedHosts = PrismEnvironmentType.All;

		/// <summary>
		/// declares a settings object
		/// </summary>
		/// <param name="type">the settings object type</param>
		/// <param name="supportedHosts">if the settings object is valid for AES, AEX or all</param>
        public DeclareEnvSettingsAttribute (System.Type type, PrismEnvironmentType supportedHosts) : base (type)
		{
			_supportedHosts = supportedHosts;
		}

		/// <summary>
		/// gets the supported host (env) of the settings object
		/// </summary>
		public PrismEnvironmentType SupportedHosts
		{
			get { return _supportedHosts; }
		}
	}
}
