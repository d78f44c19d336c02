using System;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// creates elements from their string names.
    /// </summary>
    public interface ISqlElementFactory
    {
        /// <summary>
        /// creates a new instance of the specified type.
        /// </summary>
        /// <param name="name">The name of the element type.</param>
        IElement CreateElement(String name);
    }
}
