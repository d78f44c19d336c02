using System;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel
{
    /// <summary>
    /// An excel name object.
    /// </summary>
    public interface IName: IDisposable
    {
        /// <summary>
        /// Gets the index of this object inside the names collection
        /// which contains the object.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets/sets the name of the name object.
        /// </summary>
        string NameString { get; set; }

        /// <summary>
        /// Gets/sets the "refers to" of the name object as the original string.
        /// If the set is called then this property must set a starting "="
        /// (if such is missing).
        /// </summary>
        string RefersTo { get; set; }

        /// <summary>
        /// Gets the refers to range.
        /// </summary>
        IRange RefersToRange { get; }

        /// <summary>
        /// Removes this name from the collection that holds it; Index values of the remaining names
        /// may shift.
        /// </summary>
        void Delete();
    }
}
