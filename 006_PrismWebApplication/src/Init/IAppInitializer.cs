/*
 * Contract for one start-up step, carried out through its parameterless Run.
 */
namespace Prism.Web.Application.Init
{
    public interface IAppInitializer
	{
		void Run();
	}
}
