/*
 * Holds the diagram window's layout (state, position, size, task pane expansion and width) as
 * XML-attribute properties of a SettingsBase, with one shared instance loaded on first use.
 */
using System.Windows;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Window
{
    public class DiagramWindowSettings : SettingsBase
    {
        private static DiagramWindowSettings _instance;
        public DiagramWindowSettings()
        {
            // These are the defaults for a fresh object: a 600 by 300 window at Points.Empty.
            WindowSize = new Size(600, 300);
            WindowLocation = Points.Empty;
        }

        [XmlAttribute]
        [DefaultValue(WindowState.Maximized)]
        public WindowState WindowState
        {
            get;
            set;
        }

        [XmlAttribute]
        public Point WindowLocation
        {
            get;
            set;
        }

        [XmlAttribute]
        public Size WindowSize
        {
            get;
            set;
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool TaskpaneExpanded
        {
            get;
            set;
        }

        [XmlAttribute]
        [DefaultValue(286d)]
        public double TaskpaneWidth
        {
            get;
            set;
        }

        /// <summary>
        /// The first read loads the settings through Get&lt;DiagramWindowSettings&gt;() and stores
        /// them in _instance, and later reads return that same object.
        /// </summary>
        public static DiagramWindowSettings Instance
        {
            get
            {
                if (_instance == null)
                    _instance = Get<DiagramWindowSettings>();
                return _instance;
            }
        }
    }
}
