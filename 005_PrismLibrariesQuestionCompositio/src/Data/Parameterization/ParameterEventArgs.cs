/*
 * Event data naming the parameter an event concerns and that parameter's owner; the internal
 * constructor sets both once, and they are exposed read-only.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    public class ParameterEventArgs
        : EventArgs
	{
        private IParameterized _Owner;
        private Parameter _Parameter;

        internal ParameterEventArgs(IParameterized owner, Parameter parameter)
        {
            this._Owner = owner;
            this._Parameter = parameter;
        }

        public IParameterized Owner
        {
            get { return this._Owner; }
        }

        public Parameter Parameter
        {
            get { return this._Parameter; }
        }
    }
}
