/*
 * Event payload carrying one ViewTable, created only inside this assembly.
 */
using System;


namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
    public class ViewTableEventArgs : EventArgs
    {
        internal ViewTableEventArgs(ViewTable t)
        {
            Table = t;
        }
        public ViewTable Table { get; private set; }
    }
    
}
