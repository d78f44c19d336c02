// Stand-in for DevComponents DotNetBar: keyboard shortcuts; each value is the matching System.Windows.Forms.Keys combination.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eShortcut
    {
        None = 0,
        CtrlA = Keys.Control | Keys.A, CtrlB = Keys.Control | Keys.B, CtrlC = Keys.Control | Keys.C, CtrlI = Keys.Control | Keys.I,
        CtrlN = Keys.Control | Keys.N, CtrlO = Keys.Control | Keys.O, CtrlP = Keys.Control | Keys.P, CtrlQ = Keys.Control | Keys.Q,
        CtrlS = Keys.Control | Keys.S, CtrlU = Keys.Control | Keys.U, CtrlV = Keys.Control | Keys.V, CtrlX = Keys.Control | Keys.X,
        CtrlY = Keys.Control | Keys.Y, CtrlZ = Keys.Control | Keys.Z, CtrlF1 = Keys.Control | Keys.F1,
        CtrlShiftC = Keys.Control | Keys.Shift | Keys.C, CtrlShiftD = Keys.Control | Keys.Shift | Keys.D, CtrlShiftQ = Keys.Control | Keys.Shift | Keys.Q,
        CtrlShiftT = Keys.Control | Keys.Shift | Keys.T, CtrlShiftZ = Keys.Control | Keys.Shift | Keys.Z,
        Del = Keys.Delete, Ins = Keys.Insert, F1 = Keys.F1, F2 = Keys.F2, F4 = Keys.F4, F5 = Keys.F5, F7 = Keys.F7, F8 = Keys.F8, F11 = Keys.F11
    }
}
