/*
 * Strategy computing an absolute point and a vector from two end points.
 */
using System.Windows;

namespace Prism.Dravovex.Managers.Edges
{
    public interface IEndPointLocatorStrategy
    {
        Point DetermineAbsLocation(EndPoint a, EndPoint b);
        Vector DetermineVector(EndPoint a, EndPoint b);
    }
}
