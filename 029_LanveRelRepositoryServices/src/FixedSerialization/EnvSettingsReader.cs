using System.IO;
using System.Xml;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.RepositoryServices.FixedSerialization
{
	/// <summary>
	/// Default (fixed format) reader for repository data (<see cref="EnvSettingsManager"/>)
	/// </summary>
	public class EnvSettingsReader : IRepositoryReader
	{
		/// <summary>
		/// Reader of EnvSettings repository data
		/// </summary>
		public object CreateObject(IFile file, params object[] parameters)
		{
			// EndRead is called only on the normal path; if Deserialize throws, the stream is not
			// handed back.
			Stream stream = file.BeginRead();
			// An empty file leaves current settings untouched and still returns null, so callers
			// cannot tell empty from loaded.
			if (stream.Length > 0)
			{
				using (XmlTextReader reader = new XmlTextReader(stream))
				{
					// Null resolver stops the reader from fetching external DTDs or entities while
					// parsing settings.
					reader.XmlResolver = null;
					reader.WhitespaceHandling = WhitespaceHandling.Significant;
					// Advances past the first node so Deserialize starts after the XML
					// declaration.
					reader.Read(); // Skip header						
					ApplicationInstance.Instance.SettingsManager.Deserialize(reader);
				}
			}
			file.EndRead(stream);
			// Settings are applied to the shared settings manager; no object is returned to the
			// caller.
			return null;
		}
	}
}
