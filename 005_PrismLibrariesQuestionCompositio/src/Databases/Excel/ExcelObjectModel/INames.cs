using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel {
    /// <summary>
    /// A collection of excel names.
    /// </summary>
    public interface INames: IDisposable {
        /// <summary>
        /// Gets the number of names in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns a name object by its index in the collection.
        /// </summary>
        Excel.ExcelObjectModel.IName this[int index] { get; }

        /// <summary>
        /// Returns a name object by its name.
        /// </summary>
        Excel.ExcelObjectModel.IName this[string name] { get; }

        /// <summary>
        /// Adds a new name definition to the collection.
        /// The "refersTo" parameter will always contain a prefixed "=".
        /// </summary>
        /// <param name="name"></param>
        /// <param name="refersTo"></param>
        void Add(string name, string refersTo);

        /// <summary>
        /// Determine whether the collection contains the specified name object.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool Contains(Excel.ExcelObjectModel.IName name);
    }
}
