using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service
{
	/// <summary>
	/// Handles a request sent from the client.
	/// </summary>
	public interface IRequestHandler
	{
		HandlerResult HandleRequest(PropertyBag requestArguments);
	}
}
