/*
 * Holds a dataset column's index, name and export flag, all set once through the constructor and
 * read-only from outside.
 */
namespace Prism.Service.UDD
{
    public class DatasetColumnInfo
    {
        #region ctors

        public DatasetColumnInfo(int columnindex, string name, bool export)
        {
            ColumnIndex = columnindex;
            Export = export;
            Name = name;
        }

        #endregion

        #region Properties



        public int ColumnIndex { get; private set; }
        public bool Export { get; private set; }
        public string Name { get; private set; }

        #endregion
    }

}
