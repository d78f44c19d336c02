/*
 * Metadata entry kept in a dictionary, linking a caption to a base column name.
 */
using System;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    public interface IMetaData : IDictionaryElement
    {
        String BaseColumn { get; }
        String Caption { get; }
    }
}
