/*
 * A cell that reports its rectangle, carries a settable generation number and builds a key.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;

#endregion

#endregion

namespace LanveRel.GridServices.Matrix
{
    public interface ICell
    {
        Rectangle GetRectangle();

        int Generation {get;set;} 

        string GenerateKey();

    }
}
