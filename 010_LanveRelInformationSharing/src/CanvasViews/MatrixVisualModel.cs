/*
 * Builds grid visual models from a style collection. The main constructor turns each style into a
 * separate Common model and stores it in a Hashtable keyed by the style's key, which Styles
 * exposes. The other constructors only pass through to the base model and leave that table empty
 * and the grid unset.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.Visualization.SIGrid;
using Style = LanveRel.GridServices.Style;

namespace LanveRel.InformationSharing.CanvasViews
{
    using Common = LanveRel.Visualization.SIGrid.VisualModels.Common;

    public class MatrixVisualModel : LanveRel.Visualization.SIGrid.VisualModels.Common
    {
        private GridVirtual grid;
        private Hashtable visualStylesTable = new Hashtable();

        public MatrixVisualModel(StyleCollection styles, GridVirtual grid)
        {
            this.grid = grid;
            // Hashtable.Add throws on a duplicate or null key, so the style keys in the collection
            // must be unique and non-null.
            for (int i = 0; i < styles.Count; i++)
            {
                Style style = styles[i];
                Common visualModel = new Common();
                visualModel.Tag = style.Key;
                visualModel.BackColor = style.BackColor;
                visualModel.ForeColor = style.ForeColor;
                // When the style has no text font, the new model keeps its own default font.
                if (style.TextFont != null)
                {
                    visualModel.Font = style.TextFont;
                }
                // Fixed styles get a rectangle border built from two identical borders, while
                // other styles pass a single border.
                if (style.Behavior == Style.StyleBehavior.Fixed)
                {
                    visualModel.Border = new RectangleBorder(new Border(style.Border.Color, style.Border.Width),
                                                             new Border(style.Border.Color, style.Border.Width)
                                                            );
                }
                else
                {
                    visualModel.Border = new RectangleBorder(new Border(style.Border.Color, style.Border.Width));
                }
                visualModel.WordWrap = style.WordWrap;
                visualStylesTable.Add(style.Key, visualModel);
            }
        }

        public MatrixVisualModel()
            : this(false)
        {
        }

        public MatrixVisualModel(bool p_bReadOnly)
            : base(p_bReadOnly)
        {
        }

        public MatrixVisualModel(Common p_Source, bool p_bReadOnly) :
            base(p_Source, p_bReadOnly)
        {
        }

        public Hashtable Styles { get { return visualStylesTable; } }
    }
}
