/*
 * Holds the table editor window's persisted layout: its state, location, size, and the star-sized
 * splits between the SQL pane and the display pane. The constructor fills in defaults, and the
 * XML-attribute properties carry the values to and from serialization. Instance loads the settings
 * through SettingsBase.Get on first access and caches them.
 */
using Prism.Runtime.Base;
using System.Xml.Serialization;
using System.Windows;

namespace LanveRel.Abacus.UI.TableEditor
{
    public class TableEditorSettings : SettingsBase
    {
        public readonly Point DEFAULT_WINDOW_LOCATION = Prism.Dravovex.Points.Empty;
        public readonly Size DEFAULT_WINDOW_SIZE = new Size(900, 450);
        /// <summary>
        /// Together with DEFAULT_DISPLAY_LENGTH this gives a 1:3 star ratio, which is 25% and 75%
        /// of the available space.
        /// </summary>
        public readonly GridLength DEFAULT_SQL_LENGTH = new GridLength(0.25, GridUnitType.Star);
        public readonly GridLength DEFAULT_DISPLAY_LENGTH = new GridLength(0.75, GridUnitType.Star);

        /// <summary>
        /// Cached result of Get, reused by every later access to Instance.
        /// </summary>
        private static TableEditorSettings _instance;

        public TableEditorSettings()
        {
            WindowLocation = DEFAULT_WINDOW_LOCATION;
            WindowSize = DEFAULT_WINDOW_SIZE;
            try
            {
                // GridLength is stored as a string such as "0.25*", produced by
                // GridLengthConverter, rather than as the struct.
                var converter = new GridLengthConverter();
                var defaultSqlLength = converter.ConvertToString(DEFAULT_SQL_LENGTH);
                var defaultDisplayLength = converter.ConvertToString(DEFAULT_DISPLAY_LENGTH);
                SqlLength = defaultSqlLength;
                DisplayLength = defaultDisplayLength;
            }
            catch
            {
            }
        }

        public static TableEditorSettings Instance
        {
            get
            {
                // Not synchronized, so two threads calling this at the same time could each call
                // Get.
                if (_instance == null)
                {
                    _instance = Get<TableEditorSettings>();
                }
                return _instance;
            }
        }

        [XmlAttribute]
        [DefaultValue(WindowState.Normal)]
        public WindowState WindowState { get; set; }

        [XmlAttribute]
        public Point WindowLocation { get; set; }

        [XmlAttribute]
        public Size WindowSize { get; set; }

        /// <summary>
        /// Stored in GridLengthConverter string form, so it must be converted back to a GridLength
        /// before use.
        /// </summary>
        [XmlAttribute]
        public string SqlLength { get; set; }

        [XmlAttribute]
        public string DisplayLength { get; set; }
    }
}
