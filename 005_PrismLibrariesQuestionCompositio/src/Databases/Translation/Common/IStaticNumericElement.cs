/*
 * Tree element for a fixed numeric literal, stored as object, so its numeric type is left to
 * whoever sets it.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public interface IStaticNumericElement : IElement, ISerialize, INode, ICloneable
    {
        object Value { get; set; }
    }
}
