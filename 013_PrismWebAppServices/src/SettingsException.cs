using System;

namespace Prism.Web.AppServices
{
	/// <summary>
	/// Security or system settings are missing or could not be read or saved.
	/// </summary>
	public class SettingsException : Exception
	{
		public SettingsException(string message)
			: base(message)
		{
		}
	}
}
