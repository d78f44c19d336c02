using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Prism.Dravovex.Dravovex3d
{
    /// <summary>
    /// One mass point of a NodeGrid. Forces gathered during a frame are summed in total_force;
    /// next_position holds the step result until commit_new_positions applies it.
    /// </summary>
    public class Node
    {
        public Point3D position;
        public Point3D rest_position;
        public Point3D next_position;
        public Vector3D velocity;
        public Vector3D total_force;
    }

    /// <summary>
    /// A sheet of x_node_count by y_node_count nodes joined by damped springs: structural springs
    /// to the direct neighbours, shear springs across the diagonals and bend springs to the nodes
    /// two steps away. CreateMesh puts a WPF element on the sheet as a 2D-on-3D visual whose mesh
    /// follows the nodes.
    /// </summary>
    public class NodeGrid
    {
        /// <summary>Time step of one physics update, in seconds.</summary>
        const double TimeStep = 0.002;

        class Spring
        {
            public Node a, b;
            public double rest_length, k, damping;
        }

        readonly List<Spring> _springs = new List<Spring>();
        readonly double _mass;
        MeshGeometry3D _mesh;

        public Node[,] grid;
        public int x_node_count;
        public int y_node_count;
        public double x_length;
        public double y_length;
        public Viewport2DVisual3D vp2dv3d;

        /// <param name="origin">Position of node (0,0).</param>
        /// <param name="normal">Axis the sheet faces: x = 0, y = 1, z = 2.</param>
        /// <param name="side">Distance between two neighbouring nodes.</param>
        public NodeGrid(Point3D origin, int normal, double side, int columns, int rows, double mass,
            double structural_k, double structural_damping, double shear_k, double shear_damping,
            double bend_k, double bend_damping)
        {
            x_node_count = columns;
            y_node_count = rows;
            x_length = side * (columns - 1);
            y_length = side * (rows - 1);
            _mass = mass;

            // The sheet lies in the plane of the two axes other than the normal.
            Vector3D u = normal == 0 ? new Vector3D(0, 1, 0) : new Vector3D(1, 0, 0);
            Vector3D v = normal == 2 ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);

            grid = new Node[columns, rows];
            for (int x = 0; x < columns; x++)
                for (int y = 0; y < rows; y++)
                {
                    Point3D p = origin + u * (x * side) + v * (y * side);
                    grid[x, y] = new Node { position = p, rest_position = p, next_position = p };
                }

            for (int x = 0; x < columns; x++)
                for (int y = 0; y < rows; y++)
                {
                    Join(x, y, x + 1, y, structural_k, structural_damping);
                    Join(x, y, x, y + 1, structural_k, structural_damping);
                    Join(x, y, x + 1, y + 1, shear_k, shear_damping);
                    Join(x + 1, y, x, y + 1, shear_k, shear_damping);
                    Join(x, y, x + 2, y, bend_k, bend_damping);
                    Join(x, y, x, y + 2, bend_k, bend_damping);
                }
        }

        void Join(int x1, int y1, int x2, int y2, double k, double damping)
        {
            if (x1 >= x_node_count || x2 >= x_node_count || y1 >= y_node_count || y2 >= y_node_count)
                return;
            Node a = grid[x1, y1], b = grid[x2, y2];
            _springs.Add(new Spring { a = a, b = b, k = k, damping = damping, rest_length = (b.position - a.position).Length });
        }

        /// <summary>
        /// Builds the triangle mesh over the nodes, with texture coordinates spanning the element,
        /// and shows the element on it.
        /// </summary>
        public void CreateMesh(UIElement visual)
        {
            _mesh = new MeshGeometry3D();
            for (int y = 0; y < y_node_count; y++)
                for (int x = 0; x < x_node_count; x++)
                {
                    _mesh.Positions.Add(grid[x, y].position);
                    // Texture v runs top-down while node rows run bottom-up.
                    _mesh.TextureCoordinates.Add(new Point((double)x / (x_node_count - 1), 1.0 - (double)y / (y_node_count - 1)));
                }
            for (int y = 0; y < y_node_count - 1; y++)
                for (int x = 0; x < x_node_count - 1; x++)
                {
                    int i = y * x_node_count + x;
                    _mesh.TriangleIndices.Add(i);
                    _mesh.TriangleIndices.Add(i + 1);
                    _mesh.TriangleIndices.Add(i + x_node_count);
                    _mesh.TriangleIndices.Add(i + 1);
                    _mesh.TriangleIndices.Add(i + x_node_count + 1);
                    _mesh.TriangleIndices.Add(i + x_node_count);
                }

            var material = new DiffuseMaterial(Brushes.White);
            Viewport2DVisual3D.SetIsVisualHostMaterial(material, true);
            vp2dv3d = new Viewport2DVisual3D { Geometry = _mesh, Material = material, Visual = visual };
        }

        /// <summary>
        /// Pushes the node nearest to the texture point along direction with the given strength.
        /// </summary>
        public void poke(Point texture_point, double intensity, Vector3D direction)
        {
            int x = (int)Math.Round(texture_point.X * (x_node_count - 1));
            int y = (int)Math.Round((1.0 - texture_point.Y) * (y_node_count - 1));
            if (x < 0 || y < 0 || x >= x_node_count || y >= y_node_count)
                return;
            if (direction.Length > 0)
                direction.Normalize();
            grid[x, y].total_force += direction * intensity;
        }

        /// <summary>
        /// Adds the spring forces to the forces gathered so far and steps every node once; the
        /// results wait in next_position.
        /// </summary>
        public void update_physics_generate_next_positions()
        {
            foreach (Spring s in _springs)
            {
                Vector3D d = s.b.position - s.a.position;
                double length = d.Length;
                if (length == 0)
                    continue;
                Vector3D dir = d / length;
                double relative_speed = Vector3D.DotProduct(s.b.velocity - s.a.velocity, dir);
                Vector3D f = dir * (s.k * (length - s.rest_length) + s.damping * relative_speed);
                s.a.total_force += f;
                s.b.total_force -= f;
            }
            foreach (Node n in grid)
            {
                n.velocity += n.total_force / _mass * TimeStep;
                n.next_position = n.position + n.velocity * TimeStep;
            }
        }

        /// <summary>
        /// Moves every node to its computed position, clears the gathered forces and updates the
        /// mesh.
        /// </summary>
        public void commit_new_positions()
        {
            for (int y = 0; y < y_node_count; y++)
                for (int x = 0; x < x_node_count; x++)
                {
                    Node n = grid[x, y];
                    n.position = n.next_position;
                    n.total_force = new Vector3D();
                    if (_mesh != null)
                        _mesh.Positions[y * x_node_count + x] = n.position;
                }
        }
    }
}
