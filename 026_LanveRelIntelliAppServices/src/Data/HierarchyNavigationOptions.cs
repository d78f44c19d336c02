using System;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Define the available options for the dynamic navigation of a Hierarchy dimension, e.g: Geographical, Time, etc.
    /// </summary>
    [Flags]
    public enum HierarchyNavigationOptions
    {
        /// <summary>
        /// No navigation option defined.
        /// </summary>
        /// <value>0</value>
        None = 0,
        /// <summary>
        /// Drill navigation.
        /// Zoom out to aggregated level
        /// All current members are replaced by their parent.
        /// </summary>
        /// <value>1</value>
        DrillUp = 1,
        /// <summary>
        /// Drill navigation.
        /// Drill In to detailed level
        /// All current members are replaced by their children.
        /// </summary>
        /// <value>2</value>
        DrillDown = 2,
        /// <summary>
        /// Expand navigation.
        /// Display the children leaving the parent in place.
        /// </summary>
        /// <value>4</value>
        Expand = 4,
        /// <summary>
        /// Collapse navigation.
        /// Left only the parents in place.
        /// </summary>
        /// <value>8</value>
        Collapse = 8,
        /// <summary>
        /// Switch navigation.
        /// </summary>
        /// <value>16</value>
        Switch = 16

    }
}
