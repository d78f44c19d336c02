/*
 * Event data for a parameter assignment: the owner and parameter from ParameterEventArgs, plus the
 * ParameterValue that was assigned.
 */
namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    public class ParameterAssignmentEventArgs
        : ParameterEventArgs
    {
        private ParameterValue _Value;

        public ParameterAssignmentEventArgs(IParameterized owner, Parameter parameter, ParameterValue value)
            : base(owner, parameter)
        {
            this._Value = value;
        }

        public ParameterValue Value
        {
            get { return this._Value; }
        }
    }
}
