using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// A translation context that handles group by columns of different types (IDimension, IMeasure etc).
    /// </summary>
    /// <remarks>
    /// This class is internat because we don't want to risk accidentaly modifying a class that might break other code.
    /// </remarks>
    internal class TranslationContext
    {
        /// <summary>
        /// One map per axis, keyed by dimension; what the object values hold is decided by the
        /// callers.
        /// </summary>
        private Dictionary<IDimension, object> axis1Dimensions;
        private Dictionary<IDimension, object> axis2Dimensions;
        private TranslationContextType contextType;

        /// <summary>
        /// Both maps start empty, and only their contents change; the dictionaries and the context
        /// type are fixed for the life of the context.
        /// </summary>
        public TranslationContext(TranslationContextType contextType)
        {
            this.axis1Dimensions = new Dictionary<IDimension, object>();
            this.axis2Dimensions = new Dictionary<IDimension, object>();
            this.contextType = contextType;
        }

        public Dictionary<IDimension, object> Axis1Dimensions
        {
            get { return this.axis1Dimensions; }
        }


        public Dictionary<IDimension, object> Axis2Dimensions
        {
            get { return this.axis2Dimensions; }
        }

        public TranslationContextType ContextType
        {
            get
            {
                return this.contextType;
            }
        }
    }
}
