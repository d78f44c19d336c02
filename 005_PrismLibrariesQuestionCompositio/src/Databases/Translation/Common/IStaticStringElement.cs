/*
 * Tree element for a fixed text literal, with a UseQuat flag next to the value.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public interface IStaticStringElement : IElement, ISerialize, INode, ICloneable
    {
        string Value { get; set; }
        bool UseQuat { get; set; }
    }
}
