namespace Prism.Shell.Parameters
{
    /// <summary>
    /// Checks (and may convert) the value given for a parameter.
    /// </summary>
    public interface IParameterValueValidator
    {
        ParameterValidationResult Validate(Parameter parameter, object value);
    }
}
