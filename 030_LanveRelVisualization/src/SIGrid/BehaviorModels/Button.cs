using LanveRel.Visualization.SIGrid;
using Element = Prodige.Drawing.Element;

namespace LanveRel.Visualization.SIGrid.BehaviorModels {
    /// <summary>
    /// Common button behavior.
    /// </summary>
    public class Button : BehaviorModelGroup {
        /// <summary>
        /// Sets behavior to Unselectable.Default. 
        /// </summary>
        public static readonly Button Default = new Button();


        /// <summary>
        /// Sets behavior to Unselectable.
        /// </summary>
        /// <see cref="Unselectable"/>
        public Button()
            : this(Unselectable.Default) {
        }
        /// <summary>
        /// The given model becomes the group's only sub-model; the parameterless constructor passes
        /// Unselectable.Default.
        /// </summary>
        public Button(IBehaviorModel p_BehaviorUnselectable) {
            SubModels.Add(p_BehaviorUnselectable);
        }

        /// <summary>
        /// Adds nothing of its own, since both mouse handlers only defer to the group base.
        /// </summary>
        public override void OnMouseDown(PositionMouseEventArgs e) {
            base.OnMouseDown(e);

        }
        public override void OnMouseUp(PositionMouseEventArgs e) {
            base.OnMouseUp(e);

        }
    }
}
