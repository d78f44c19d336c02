	using Prism.Runtime.Base.ObjectModel;
	using Prism.Shell.Parameters;
	
	namespace Prism.Shell.Execution
	{
	    /// <summary>
	    /// Represents command execution methods collection
	    /// </summary>
	    public sealed class CommandExecutionMethods : BindableCollection<ExecutionMethod>
	    {
	
	    }
	}
