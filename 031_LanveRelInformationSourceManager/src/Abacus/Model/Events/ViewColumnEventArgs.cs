/*
 * Event payloads: one exposes a ViewColumns collection as a read-only sequence of columns, the
 * other carries one model column and a settable OldName that the raiser can fill in. Both
 * constructors are internal to this assembly.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
    public class ViewColumnsEventArgs : EventArgs
    {
        internal ViewColumnsEventArgs(ViewColumns cols)
        {
            Columns = cols;
        }
        public IEnumerable<ViewColumn> Columns { get; private set; }
    }
    
    public class ColumnEventArgs : EventArgs
    {
        internal ColumnEventArgs(Column c)
        {
            Column = c;
        }
        public Column Column { get; private set; }
        public string OldName { get; set; }
    }
}
