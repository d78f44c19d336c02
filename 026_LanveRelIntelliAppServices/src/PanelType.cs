using System;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Panels of a widget.
    /// </summary>
    [Flags]
    public enum PanelType : byte
    {
        /// <summary>
        /// A <see cref="PanelType"/> value
        /// not defined at all.
        /// </summary>
        /// <value>0</value>
        None = 0,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Rows panel.
        /// </summary>
        /// <value>1</value>
        Rows = 1,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Columns panel.
        /// </summary>
        /// <value>2</value>
        Columns = 2,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Selector panel.
        /// </summary>
        /// <value>3</value>
        Selection = 3,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Background panel.
        /// </summary>
        /// <value>4</value>
        Background = 4,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents the Measures panel.
        /// </summary>
        /// <value>8</value>
        Measures = 8,
        /// <summary>
        /// A <see cref="PanelType"/> value which
        /// represents every panel.
        /// </summary>
        /// <value>15</value>
        All = 15,
        BG = Background,
        Date = 16,
        DocOnly = 32,
        INVISIBLE = 64
    }
}
