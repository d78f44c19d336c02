using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// This Class represents the Event arguments that will provide the owner data to the ItemAddedToAppliedValue and the 
    /// ItemRemovedFromAppliedValue events of the Parameter.
    /// </summary>
    public class ParameterValueModifiedEventArgs : ParameterAssignmentEventArgs
    {
        /// <summary>
        /// The Index
        /// </summary>
        private int _Index;

        /// <summary>
        /// The assignables
        /// </summary>
        private Array _Assignables;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ParameterValueModifiedEventArgs"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="index">The index.</param>
        /// <param name="assignables">The assignables.</param>
        internal ParameterValueModifiedEventArgs(IParameterized owner, Parameter parameter, ParameterValue value, int index,Array assignables)
            : base(owner, parameter, value)
        {
            _Index = index;
            _Assignables = assignables;
        }

        public int Index
        {
            get
            {
                return _Index;
            }
        }

        public Array Assignables
        {
            get
            {
                return _Assignables;
            }
        }
    }
}
