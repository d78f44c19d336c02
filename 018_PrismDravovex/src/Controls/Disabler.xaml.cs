/*
 * Turns the control into an input-blocking overlay whose look is chosen by the DisabledEffect
 * dependency property. Changing the property calls DisabledEffectPropertyChanged, which clears the
 * previous look and then paints a translucent white or a near-transparent background, or builds a
 * 3D water surface. The water surface is a NodeGrid spring mesh shown in a Viewport3D; a
 * CompositionTarget.Rendering handler applies a downward force, pins the top and bottom rows and
 * advances the physics once per frame. Mouse presses and moves over the water are hit-tested
 * against the mesh and poke it at the texture point under the cursor, while nearly all mouse and
 * key overrides mark their events handled.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using Prism.Dravovex.Dravovex3d;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Interaction logic for Disabler.xaml
    /// </summary>
    /// 
    public partial class Disabler : UserControl
    {
        /// <summary>
        /// Spring-mesh simulation built by LoadWaterEffect; stepped by the Rendering handler and
        /// poked through UpdateResultInfo. It stays null until Water is first selected.
        /// </summary>
        NodeGrid _nodegrid;
        Viewport3D _viewport;
        /// <summary>
        /// One flag per column (x index); a true flag makes the Rendering handler pin that column's
        /// top and bottom nodes every frame. LoadWaterEffect sets every flag to true.
        /// </summary>
        bool [] _node_attachment;
        /// <summary>
        /// Written by the mouse handler just before it starts a hit test and read by
        /// UpdateResultInfo, so one value drives every poke of that hit test.
        /// </summary>
        double _intensity;
        public Disabler()
        {
            InitializeComponent();
            // Stops the per-frame simulation while the control is out of the visual tree.
            Unloaded += (s, e) => CompositionTarget.Rendering -= CompositionTarget_Rendering;
            Loaded += (s, e) =>
            {
                // Resubscribes only when a water mesh already exists, so the frame handler never
                // runs against a null _nodegrid; removing before adding keeps a single
                // subscription if Loaded fires more than once.
                if (DisabledEffect == DisabledEffect.Water && _nodegrid != null)
                {
                    CompositionTarget.Rendering -= CompositionTarget_Rendering;
                    CompositionTarget.Rendering += CompositionTarget_Rendering;
                }
            };
        }

        public static readonly DependencyProperty DisabledEffectProperty =
            DependencyProperty.Register("DisabledEffect"
          , typeof(DisabledEffect)
          , typeof(Disabler)
          , new FrameworkPropertyMetadata(DisabledEffect.None, DisabledEffectPropertyChanged));
      
        /// <summary>
        /// Tears down the previous effect first: it unhooks the frame handler and clears Background
        /// and Content. Switching away from Water therefore stops the simulation and drops the 3D
        /// scene before the new look is applied.
        /// </summary>
        private static void DisabledEffectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var disabler = d as Disabler;
            CompositionTarget.Rendering -= disabler.CompositionTarget_Rendering;
            disabler.Background = null;
            disabler.Content = null;
            switch ((DisabledEffect)e.NewValue)
            {
                // Any value without its own case leaves no background and no content.
                default:
                    break;
                case DisabledEffect.White:
                    disabler.Background = new SolidColorBrush(Color.FromArgb(150, 255, 255, 255));
                    break;
                case DisabledEffect.None:
                    // An alpha of 5 looks almost invisible, but unlike a null Background it is
                    // still hit-tested, so the overlay keeps receiving the mouse events its
                    // overrides swallow.
                    disabler.Background = new SolidColorBrush(Color.FromArgb(5, 255, 255, 255));
                    break;
                case DisabledEffect.Water:
                    LoadWaterEffect(disabler);
                    break;
                

            }
        }

        /// <summary>
        /// Each call builds a fresh 300 by 300 viewport, light, camera and NodeGrid, replacing any
        /// earlier ones, and installs them as Content inside a Grid. It then starts the frame
        /// handler and pins every column.
        /// </summary>
        private static void LoadWaterEffect(Disabler disabler)
        {
            disabler._viewport = new Viewport3D();
            /// ready our viewport3D
            /// 
            disabler._viewport.Width = 300;
            disabler._viewport.Height = 300;
            disabler._viewport.ClipToBounds = false;
            RenderOptions.SetEdgeMode(disabler._viewport, EdgeMode.Aliased); /// so we don't get smoothing to degrade performance
            RenderOptions.SetBitmapScalingMode(disabler._viewport, BitmapScalingMode.NearestNeighbor); 
            ModelVisual3D model = new ModelVisual3D(); // Create a smallVisual with a DirectLight
            model.Content = new DirectionalLight(Colors.White, new Vector3D(1.2, 0.5, -5));
            disabler._viewport.Children.Add(model);
            /// create a camera
            /// 
            disabler._viewport.Camera = new PerspectiveCamera(
                new Point3D(0, 0, 1), // camera position
                new Vector3D(0, 0, -1), // looking direction - down
                new Vector3D(0, 1, 0), // up direction
                60 // field of view angle of the camera
            );
            Grid g = new Grid();
            g.Children.Add(disabler._viewport);
            disabler.Content = g;
            /// force the NodeGrid to adopt the size viewport3d is
            /// 
            disabler._nodegrid = new NodeGrid(
                new Point3D(0, 0, 0), 
                2, // which normal this is along! x = 0 ; y = 1 ; z = 2; 
                1,  // size of one side of one grid element's square
                20, // number of columns i need
                20, // number of rows i need
                1.0,  // spring constants seem to want to be such that damping can be at 0.5 (?)
                10000,
                3, 
                5000, 
                2,
                6000,
                2
           );
            // Fixed-size brush source that CreateMesh uses for the mesh; its 300 by 300 size
            // matches the viewport.
            Rectangle r = new Rectangle();
            r.Fill = new SolidColorBrush(Colors.LightBlue);
            r.Fill.Opacity = 0.8f;
            r.Width = 300;
            r.Height = 300;

            disabler._nodegrid.CreateMesh(r);

            disabler._viewport.Children.Add(disabler._nodegrid.vp2dv3d);

            // The handler is attached before _node_attachment exists, but Rendering is raised
            // later by the same dispatcher, so the array is filled before the first frame reads
            // it.
            CompositionTarget.Rendering += new System.EventHandler(disabler.CompositionTarget_Rendering);
            // Sized by x_node_count because the frame handler indexes it with the column index x.
            disabler._node_attachment = new bool [disabler._nodegrid.x_node_count];
            for (int i = 0; i < disabler._nodegrid.x_node_count; i++)
            {
                disabler._node_attachment[i] = true;
            }


        }

        public DisabledEffect DisabledEffect
        {
            get { return (DisabledEffect)GetValue(DisabledEffectProperty); }
            set { SetValue(DisabledEffectProperty, value); }
        }

        public void ActivateEffect()
        {

        }

        /// <summary>
        /// Reports the whole offered size as desired where it is finite, so the overlay covers
        /// everything its parent gives it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desired = base.MeasureOverride(constraint);
            // Worked example: an offered size of (Infinity, 400) with a base desired size of (120,
            // 50) returns (120, 400).
            return new Size(double.IsInfinity(constraint.Width) ? desired.Width : constraint.Width,
                double.IsInfinity(constraint.Height) ? desired.Height : constraint.Height);
        }

       
        /// <summary>
        /// Callback passed to VisualTreeHelper.HitTest and called once per hit. Every mesh hit
        /// under the point is forwarded to UpdateResultInfo, so each one receives a poke at the
        /// current _intensity.
        /// </summary>
        private HitTestResultBehavior HTResult(System.Windows.Media.HitTestResult rawresult)
        {
            var rayResult = rawresult as RayHitTestResult;
            /// Perform additional hit testing processing only if Visual3D was hit
            /// This will take into account clipping
            /// 
            if (rayResult != null)
            {
                RayMeshGeometry3DHitTestResult rayMeshResult =
                    rayResult as RayMeshGeometry3DHitTestResult;

                if (rayMeshResult != null)
                {
                    var model3D = rayMeshResult.ModelHit;
                    UpdateResultInfo(rayMeshResult);
                }
            }

            /// Set the hit test result to be the same as Visual3D.  This
            /// forces the hit test to continue until it reaches its end
            /// or a false Visual is hit.
            return HitTestResultBehavior.Continue;
        }

        private void UpdateResultInfo(RayMeshGeometry3DHitTestResult rayMeshResult)
        {
            // Retrieve barycentric coordindates of the intersection.
            double vw1 = rayMeshResult.VertexWeight1;
            double vw2 = rayMeshResult.VertexWeight2;
            double vw3 = rayMeshResult.VertexWeight3;


            // Retrieve the texture coordinates of the three vertices that form the hit triangle
            // from the MeshGeometry3D.
            Point vertexUV1 = rayMeshResult.MeshHit.TextureCoordinates[rayMeshResult.VertexIndex1];
            Point vertexUV2 = rayMeshResult.MeshHit.TextureCoordinates[rayMeshResult.VertexIndex2];
            Point vertexUV3 = rayMeshResult.MeshHit.TextureCoordinates[rayMeshResult.VertexIndex3];
            
            // Interpolate the UV coordinates using barycentric coordinates of the intersection.
            Point texHitResult = new Point();
            // The barycentric weights of a point inside the triangle sum to 1. For example,
            // weights 0.5, 0.25 and 0.25 on UVs (0,0), (1,0) and (0,1) give (0.25, 0.25).
            texHitResult.X = vw1 * vertexUV1.X + vw2 * vertexUV2.X + vw3 * vertexUV3.X;
            texHitResult.Y = vw1 * vertexUV1.Y + vw2 * vertexUV2.Y + vw3 * vertexUV3.Y;

            // The poke is placed at texture coordinates, not screen pixels, and is pushed along
            // the camera's look direction with the strength the mouse handler chose.
            _nodegrid.poke(texHitResult, _intensity, ((PerspectiveCamera)_viewport.Camera).LookDirection);
        }
        

        /// <summary>
        /// The drag overrides, OnMouseWheel and the preview key overrides only call the base method
        /// and do not set Handled, so those events keep routing normally.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            base.OnPreviewDragOver(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
        }

        protected override void OnPreviewDragEnter(DragEventArgs e)
        {
            base.OnPreviewDragEnter(e);
        }

        protected override void OnPreviewDragLeave(DragEventArgs e)
        {
            base.OnPreviewDragLeave(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        protected override void OnPreviewGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnPreviewGiveFeedback(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
        }

        /// <summary>
        /// From here on, each mouse override and OnKeyDown and OnKeyUp set Handled, so ordinary
        /// handlers further along the route ignore the event and controls under the overlay are not
        /// activated.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseDoubleClick(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            // _viewport exists in this branch because selecting Water ran LoadWaterEffect.
            if (DisabledEffect == DisabledEffect.Water)
            {
                Point p = e.GetPosition(_viewport);
                Point3D RaySource = new Point3D(p.X, p.Y, 0);
                Vector3D RayDestination = new Vector3D(p.X, p.Y, 10);
                PointHitTestParameters hitParams = new PointHitTestParameters(p);
                RayHitTestParameters rayHitParams = new RayHitTestParameters(RaySource, RayDestination);
                // A press makes a strong ripple (20000), compared with 1000 for a plain move.
                _intensity = 20000.0;
                // The hit test uses the point parameters; HTResult receives each 3D hit under p.
                VisualTreeHelper.HitTest(_viewport, null, HTResult, hitParams);
            }
            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
            
            if (DisabledEffect == DisabledEffect.Water)
            {
                Point p = e.GetPosition(_viewport);
                Point3D RaySource = new Point3D(p.X, p.Y, 0);
                Vector3D RayDestination = new Vector3D(p.X, p.Y, 10);
                PointHitTestParameters hitParams = new PointHitTestParameters(p);
                RayHitTestParameters rayHitParams = new RayHitTestParameters(RaySource, RayDestination);
                // A move needs no pressed button, so every movement over the surface leaves a
                // light ripple.
                _intensity = 1000.0;
                VisualTreeHelper.HitTest(_viewport, null, HTResult,hitParams);
            }
            base.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseRightButtonDown(e);
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseRightButtonUp(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseUp(e);
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            e.Handled = true;
            base.OnPreviewMouseWheel(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {   
            e.Handled = true;
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            e.Handled = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseRightButtonDown(e);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseRightButtonUp(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.Handled = true;
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            e.Handled = true;
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Runs once per rendered frame while subscribed. Forces are added first, then pinned rows
        /// are reset, then the grid integrates and commits. Pinning after the force loop clears the
        /// force just added to those nodes, so the edges stay fixed.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {


            /// Handling screen physics
            /// 
            
            for (int x = 0; x < _nodegrid.x_node_count; x++)
            {
                for (int y = 0; y < _nodegrid.y_node_count; y++)
                {
                    // A constant pull of 700 in -Y is added to every node's accumulated force each
                    // frame.
                    _nodegrid.grid[x, y].total_force.Y = _nodegrid.grid[x, y].total_force.Y - 700;
                }
            }
            
            
            /// keep the array attached gently
            
            for (int x = 0; x < _nodegrid.x_node_count; x++)
            {
                // The loop starts at y_node_count - 1, so it only visits the top row.
                for (int y = _nodegrid.y_node_count - 1; y < _nodegrid.y_node_count ; y++)
                {
                    if (_node_attachment[x])
                    {

                        // The rest x position is x * x_length / (x_node_count - 1), which spreads
                        // the nodes evenly; with 21 nodes over a length of 20, node 5 rests at
                        // 5.0. Velocity and force are zeroed so the solver does not move the node
                        // this frame.
                        _nodegrid.grid[x, y].position = new Point3D((double)(x / ((_nodegrid.x_node_count - 1.0) / (_nodegrid.x_length))), (double)(y / ((_nodegrid.y_node_count - 1) / (_nodegrid.y_length))), 0);
                        _nodegrid.grid[x, y].total_force = new Vector3D(0, 0, 0);
                        _nodegrid.grid[x, y].velocity = new Vector3D(0,0,0);

                    }
                }
            }

            for (int x = 0; x < _nodegrid.x_node_count; x++)
            {
                // This loop visits only row 0.
                for (int y = 0; y < 1; y++)
                {
                    if (_node_attachment[x])
                    {

                        // The bottom row is held 0.25 below its evenly spaced rest height, which
                        // keeps the sheet under some stretch between the two pinned rows.
                        _nodegrid.grid[x, y].position = new Point3D((double)(x / ((_nodegrid.x_node_count - 1.0) / (_nodegrid.x_length))), (double)(y / ((_nodegrid.y_node_count - 1) / (_nodegrid.y_length))) - 0.25, 0);
                        _nodegrid.grid[x, y].total_force = new Vector3D(0, 0, 0);
                        _nodegrid.grid[x, y].velocity = new Vector3D(0, 0, 0);

                    }
                }
            }

            // Computes the next positions, then applies them; both calls must follow the pinning
            // so the fixed rows take part in this step.
            _nodegrid.update_physics_generate_next_positions();
            _nodegrid.commit_new_positions();
        }
    }
    
}
