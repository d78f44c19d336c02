/*
 * Places an edge end on the left or right side of its host, whichever faces the other end. It also
 * gives a direction of unit signs per axis for arrow placement.
 */
namespace Prism.Dravovex.Managers.Edges
{
  using System;
  using System.Windows;

  public class LeftRightLocatorStrategy : IEndPointLocatorStrategy
  {
    public virtual Point DetermineAbsLocation(EndPoint a, EndPoint b)
    {
      Point aCenter = a.CenterParentLocation;
      Point bCenter = b.CenterParentLocation;

      Point retPoint = aCenter;
      if (aCenter.X < bCenter.X)
      {
        // Example: a centre at (100,50) with host width 40 and the other end further right gives
        // (120,50). Equal X values fall to the left side.
        retPoint.X += a.Host.ActualWidth / 2;
      }
      else
      {
        retPoint.X -= a.Host.ActualWidth / 2;
      }

      return retPoint;
    }

    public virtual Vector DetermineVector(EndPoint a, EndPoint b)
    {
      Point aCenter = a.CenterParentLocation;
      Point bCenter = b.CenterParentLocation;

      // Each component is -1, 0 or 1. Example: another end to the upper right gives (1,-1).
      int xVector = Math.Sign(bCenter.X - aCenter.X);
      int yVector = Math.Sign(bCenter.Y - aCenter.Y);
      return new Vector(xVector, yVector);
    }
  }
}
