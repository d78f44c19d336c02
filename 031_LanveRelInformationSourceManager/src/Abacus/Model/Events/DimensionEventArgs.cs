/*
 * Event data that carries the single Dimension an event concerns, set once when created.
 */
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Events
{
  public class DimensionEventArgs : EventArgs
  {
    internal DimensionEventArgs(Dimension d)
    {
      Dimension = d;
    }
    public Dimension Dimension { get; private set; }
  }
}
