#region Namespaces

using LanveRel.InformationSourceManager.Abacus.Model;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents a Table instance under a given cloud
    /// </summary>
    public class AvailableTable
    {
        #region Variables

        /// <summary>
        /// The default name for a new load table
        /// </summary>
        public const string PrefixDefaultName = "Table";

        // The table object associated with the available table
        private Table _table;

        #endregion

        #region C'tor

        /// <summary>
        /// Construct an available table with the given name and cloud
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="cloud">the available cloud vm</param>
        /// <param name="tables">tables collection</param>
        public AvailableTable(string tableName, AvailableCloud cloud, AvailableTables tables)
        {
            // The name is stored as given; uniqueness and emptiness are checked by the owning
            // AvailableTables, not here.
            Name = tableName;
            Cloud = cloud;
            Tables = tables;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Update the import table from the metadata view under its cloud and leave
        /// the update status to 'false' so the user will be able to update it again
        /// </summary>
        public void Update()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Fail is 0, so a default-initialised Result reads as Fail.
        /// </summary>
        public enum Result
        {
            Fail = 0,
            Success = 1
        }

        /// <summary>
        /// Gets the table name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the table instance representing a table within a given cloud instance
        /// </summary>
        public Table Table
        {
            // Plain field access with no change notification, so a bound view does not refresh
            // when the table object is replaced.
            get { return _table; }
            set { _table = value; }
        }

        /// <summary>
        /// Gets the Table's container
        /// </summary>
        public AvailableTables Tables { get; set; }

        /// <summary>
        /// Gets the parent cloud
        /// </summary>
        public AvailableCloud Cloud { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification, unlike AvailableView.IsInEditMode.
        /// </summary>
        public bool IsInEditMode { get; set; }

        #endregion
    }
}
