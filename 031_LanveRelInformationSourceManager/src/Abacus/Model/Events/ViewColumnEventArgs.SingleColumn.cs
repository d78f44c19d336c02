/*
 * Event data that carries the one ViewColumn an event concerns, fixed when created.
 */
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
  public class ViewColumnEventArgs : EventArgs
  {
    internal ViewColumnEventArgs(ViewColumn c)
    {
      Column = c;
    }

    public ViewColumn Column { get; private set; }
  }
}
