// Stand-in for Graph# (GraphSharp): overlap removal of rectangles (force-scan style), both ways or one way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GraphSharp.Algorithms.OverlapRemoval
{
    public interface IOverlapRemovalParameters
    {
        float HorizontalGap { get; }
        float VerticalGap { get; }
    }

    public class OverlapRemovalParameters : IOverlapRemovalParameters
    {
        public OverlapRemovalParameters() { HorizontalGap = 10; VerticalGap = 10; }
        public float HorizontalGap { get; set; }
        public float VerticalGap { get; set; }
    }

    public enum OneWayFSAWayEnum { Horizontal, Vertical }

    public class OneWayFSAParameters : OverlapRemovalParameters
    {
        public OneWayFSAWayEnum Way { get; set; }
    }

    public interface IOverlapRemovalAlgorithm<TObject>
    {
        IDictionary<TObject, Rect> Rectangles { get; }
        event EventHandler Finished;
        void Compute();
    }

    /// <summary>
    /// Moves rectangles apart until no two overlap (with the gaps added): an overlapping pair is split
    /// along the axis of the smaller overlap, each side taking half.
    /// </summary>
    public class FSAAlgorithm<TObject> : AlgorithmBase, IOverlapRemovalAlgorithm<TObject>
    {
        public FSAAlgorithm(IDictionary<TObject, Rect> rectangles, IOverlapRemovalParameters parameters)
        {
            Rectangles = new Dictionary<TObject, Rect>(rectangles);
            Parameters = parameters ?? new OverlapRemovalParameters();
        }

        public IDictionary<TObject, Rect> Rectangles { get; private set; }
        public IOverlapRemovalParameters Parameters { get; private set; }

        protected virtual bool AllowHorizontal { get { return true; } }
        protected virtual bool AllowVertical { get { return true; } }

        protected override void InternalCompute()
        {
            var keys = Rectangles.Keys.ToList();
            double hg = Parameters.HorizontalGap, vg = Parameters.VerticalGap;
            // Graph# itself runs a force-scan over rectangles sorted by position, a horizontal
            // then a vertical sweep (only one sweep in the one-way variant). Here each overlapping
            // pair is pushed apart by half the overlap on each side along its smaller-overlap axis
            // instead. Passes repeat until one moves nothing or 1000 have run, so overlaps can
            // remain after the cap.
            for (int pass = 0; pass < 1000; pass++)
            {
                bool moved = false;
                for (int i = 0; i < keys.Count; i++)
                    for (int j = i + 1; j < keys.Count; j++)
                    {
                        Rect a = Rectangles[keys[i]], b = Rectangles[keys[j]];
                        double ox = Math.Min(a.Right + hg, b.Right + hg) - Math.Max(a.Left, b.Left);
                        double oy = Math.Min(a.Bottom + vg, b.Bottom + vg) - Math.Max(a.Top, b.Top);
                        if (ox <= 0 || oy <= 0) continue;
                        bool horizontal = AllowHorizontal && (!AllowVertical || ox <= oy);
                        double ca = horizontal ? a.X + a.Width / 2 : a.Y + a.Height / 2;
                        double cb = horizontal ? b.X + b.Width / 2 : b.Y + b.Height / 2;
                        double shift = (horizontal ? ox : oy) / 2 * (ca <= cb ? 1 : -1);
                        if (horizontal) { a.X -= shift; b.X += shift; } else { a.Y -= shift; b.Y += shift; }
                        Rectangles[keys[i]] = a;
                        Rectangles[keys[j]] = b;
                        moved = true;
                    }
                if (!moved) break;
            }
        }
    }

    /// <summary>Overlap removal that only moves along one axis (OneWayFSAParameters.Way).</summary>
    public class OneWayFSAAlgorithm<TObject> : FSAAlgorithm<TObject>
    {
        private readonly OneWayFSAWayEnum way;

        public OneWayFSAAlgorithm(IDictionary<TObject, Rect> rectangles, OneWayFSAParameters parameters)
            : base(rectangles, parameters)
        {
            way = parameters != null ? parameters.Way : OneWayFSAWayEnum.Horizontal;
        }

        protected override bool AllowHorizontal { get { return way == OneWayFSAWayEnum.Horizontal; } }
        protected override bool AllowVertical { get { return way == OneWayFSAWayEnum.Vertical; } }
    }
}
