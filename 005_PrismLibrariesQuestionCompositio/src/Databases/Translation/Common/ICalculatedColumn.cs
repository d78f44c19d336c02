using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// Reperesent calculated columns in different database systems.
    /// </summary>
    public interface ICalculatedColumn : IElement, ISerialize, INode, ICloneable
    {
        /// <summary>
        /// Determines weather to add declare header to the result.
        /// </summary>
        bool UseDeclaration { get; set; }

        /// <summary>
        /// The calculated column contained value.
        /// </summary>
        IElement Value { get; set; }

        /// <summary>
        /// Returns only the declared variable name.
        /// Used to inlcude the declared variable in next SQL calculation.(Different than the alias!)
        /// </summary>
        /// <returns>variable name(not the alias!)</returns>
        string DecalrationValue();

        /// <summary>
        /// Returns a default column calcualtion declaration using the current calculated column.
        /// </summary>
        /// <returns>An ICalculatedColumn object for the defined column.</returns>
        ICalculatedColumn DeclarationColumn();
    }
}
