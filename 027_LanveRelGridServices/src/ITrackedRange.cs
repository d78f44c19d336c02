/*
 * A range carrying a settable starting point in drawing coordinates.
 */
using System.Drawing;


namespace LanveRel.GridServices
{
    public interface ITrackedRange
    {
        Point StartingPoint { get; set; }

    }
}
