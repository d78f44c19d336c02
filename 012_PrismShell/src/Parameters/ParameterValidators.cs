	using Prism.Runtime.Base.ObjectModel;
	
	namespace Prism.Shell.Parameters
	{
	    /// <summary>
	    /// Represents the collection of validators that are bounded to a particular <see cref="Parameter"/>
	    /// </summary>
	    public sealed class ParameterValidators : BindableCollection<IParameterValueValidator>
	    {
	    }
	}
