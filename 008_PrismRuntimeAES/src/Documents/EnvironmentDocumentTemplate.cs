using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// Enviroment document template (internal stuff)
	/// </summary>
	public class EnvironmentDocumentTemplate
	{
		/// <summary>
		/// This class has no state or behaviour.
		/// </summary>
		public EnvironmentDocumentTemplate()
		{
		}
	}
}
