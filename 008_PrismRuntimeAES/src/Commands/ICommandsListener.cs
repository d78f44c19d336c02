namespace Prism.Runtime.AES.Commands
{
	/// <summary>
	/// Implemented by any command listenet
	/// </summary>
	public interface ICommandsListener
	{
		/// <summary>
		/// Returns an array of command names
		/// </summary>
		string[] GetCommandNames();
		/// <summary>
		/// Returns the listener document did.
		/// </summary>
		string DocumentDID {get;}
		/// <summary>
		/// Returns the listener view type.
		/// </summary>		
		string ViewType {get;}        
	}
}
