/*
 * Event data for a table event. OldName can still be set after construction, separately from the
 * read-only Table.
 */
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
  public class TableEventArgs : EventArgs
  {
    internal TableEventArgs(Table t)
    {
      Table = t;
    }

    public Table Table { get; private set; }
    public string OldName { get; set; }
  }
}
