namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
	/// <summary>
	/// Marks a store of UAL objects (see <see cref="UalStorage"/>).
	/// </summary>
	public interface IUalStorage
	{
	}
}
