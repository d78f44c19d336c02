/*
 * Event data that exposes the affected columns as a read-only sequence, fixed when the object is
 * created.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
  public class ColumnsEventArgs : EventArgs
  {
    internal ColumnsEventArgs(Columns cols)
    {
      Columns = cols;
    }
    public IEnumerable<Column> Columns { get; private set; }
  }
}
