	using Prism.Runtime.Base.ObjectModel;
	
	namespace Prism.Shell.Parameters
	{
	    /// <summary>
	    /// Represents the collection of parameters that are bounded to a particular <see cref="Command"/>
	    /// </summary>
	    public sealed class CommandParameters : BindableCollection<Parameter>
	    {
	    }
	}
