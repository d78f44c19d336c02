/*
 * Builds an Edge for a given manager between two end points.
 */
namespace Prism.Dravovex.Managers.Edges
{
    public interface IEdgeFactory
    {
        Edge CreateEdge(EdgesManager manager, EndPoint a, EndPoint b);
    }
}
