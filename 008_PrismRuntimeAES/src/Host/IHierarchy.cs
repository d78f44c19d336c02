/*
 * Declares GetEnvironment, which documents and views both inherit through IDocument and IView.
 */
namespace Prism.Runtime.AES.Host
{
	public interface IHierarchy
	{
		Environment GetEnvironment();
	}
}
