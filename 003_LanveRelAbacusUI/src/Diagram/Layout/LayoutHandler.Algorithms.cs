using System;
using GraphSharp.Algorithms.Layout;
using GraphSharp.Algorithms.Layout.Simple.FDP;
using GraphSharp.Algorithms.Layout.Simple.Tree;
using GraphSharp.Algorithms.Layout.Simple.Circular;
using QuickGraph;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public partial class LayoutHandler
    {
        /// <summary>
        /// Creates the layout algorithm of SelectedAlgorithmType over the graph, starting from the
        /// vertices' current positions and sizes (FR positions are normalized first, and denormalized
        /// again in LayoutAlgorithm_Finished). Given parameters replace the handler's own parameters
        /// of that algorithm; types without an algorithm here are not supported.
        /// </summary>
        void CreateLayoutAlgorithm(ILayoutParameters parameters)
        {
            this.GenerateVertexSizes();
            this.GenerateVertexPositions();

            switch (this.SelectedAlgorithmType)
            {
                case AlgorithmTypes.FR:
                    this._layoutAlgorithm = new FRLayoutAlgorithm<Vertex, Edge, BidirectionalGraph<Vertex, Edge>>(
                        this._graph, this._vertexPositions, parameters as BoundedFRLayoutParameters ?? this.FRParameters);
                    break;

                case AlgorithmTypes.BalloonTree:
                    this._layoutAlgorithm = new BalloonTreeLayoutAlgorithm<Vertex, Edge, BidirectionalGraph<Vertex, Edge>>(
                        this._graph, this._vertexPositions, this._vertexSizes, parameters as BalloonTreeLayoutParameters ?? this.BalloonParameters);
                    break;

                case AlgorithmTypes.RadialTree:
                    this._layoutAlgorithm = new RadialTreeLayoutAlgorithm<Vertex, Edge, BidirectionalGraph<Vertex, Edge>>(
                        this._graph, this._vertexPositions, parameters as RadialTreeLayoutParameters ?? this.RadialTreeParameters);
                    break;

                case AlgorithmTypes.Circular:
                    this._layoutAlgorithm = new CircularLayoutAlgorithm<Vertex, Edge, BidirectionalGraph<Vertex, Edge>>(
                        this._graph, this._vertexPositions, this._vertexSizes, parameters as CircularLayoutParameters ?? this.CircularParameters);
                    break;

                default:
                    throw new NotSupportedException("Layout algorithm " + this.SelectedAlgorithmType + " is not supported.");
            }

            this._layoutAlgorithm.Finished += this.LayoutAlgorithm_Finished;
        }
    }
}
