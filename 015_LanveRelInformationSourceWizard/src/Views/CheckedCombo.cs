/*
 * A combo-box control whose drop-down is a checkbox tree listing the column aliases of a data
 * reader, used to pick fields. UpdateItems rebuilds the tree with every node checked.
 * GetFieldsCheckState, SetCheckedFields and GetCheckedFields read or apply check states by node
 * index. CheckAll and UncheckAll also reset the combo caption. The nested view draws the caption
 * as the selected items joined with commas, or a placeholder when nothing is selected. Combo
 * selection changes are forwarded as FieldsSelectionChanged, and the tree is handed back to this
 * control's canvas when the drop-down closes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSourceWizard.Views
{
    /// <summary>
    /// Displays a combo box with objects that can be checked/unchecked
    /// When checked, they are displayed in the combo box
    /// </summary>
    public class CheckedCombo : ElementContainer
    {
        /// <summary>
        /// Face of the combo: it builds and draws the caption text; the Title property writes that
        /// text directly.
        /// </summary>
        public class CheckedComboView : DefaultComboVI
        {
            internal string Title
            {
                get { return Text; }
                set { Text = value; }
            }

            #region Methods

            public override void RefreshSelection()
            {
                // With no selected items the placeholder text is shown.
                if (ParentCombo.SelectedItems.IsEmpty)
                {
                    Text = _emptyText;
                }
                else
                {
                    StringBuilder result = new StringBuilder();
                    // Joins the item texts with ", ": items "A" and "B" give "A, B", with no
                    // trailing separator.
                    for (int i = 0; i < ParentCombo.SelectedItems.Count; i++)
                    {
                        result.Append(ParentCombo.SelectedItems[i].Text);
                        if (i < ParentCombo.SelectedItems.Count - 1)
                            result.Append(", ");
                    }
                    // Tabs become three spaces before trimming, so a leading tab does not survive
                    // as whitespace.
                    Text = result.Replace("\t", TAB).ToString().Trim();
                }
            }

            #endregion

            #region Drawing

            private RectangleF TextRect
            {
                get
                {
                    int left = 4;
                    // Centres the text vertically: a 20-pixel face with a 13-pixel font gives
                    // round(3.5) = 4.
                    int top = ((int)System.Math.Round((oSize.Height - Font.Height) / 2F));
                    // Leaves 4 pixels on the left and 17 on the right: a face 100 pixels wide
                    // gives a text width of 79.
                    int width = ((int)System.Math.Floor((float)(oSize.Width - 4 - 17)));
                    int height = ((int)System.Math.Ceiling((float)Font.Height));
                    return new RectangleF(left, top, width, height);
                }
            }

            public override void Draw(ExtendedGraphics eg)
            {
                SolidBrush brush = CBrushes.GetSolidBrush(ForeColor);
                // The text is normalised again at draw time, so a Title set directly with tabs is
                // still drawn with spaces.
                eg.Graphics.DrawString(Text.Replace("\t", TAB).Trim(), Font, brush, TextRect, StringFormat.GenericTypographic);
            }

            #endregion

        }

        #region Constructor

        //! Initializes a new instance of CheckedCombo.
        public CheckedCombo()
            : base(SIElementType.Text)
        {
            BorderPen = new Pen(Prism.Runtime.Common.Drawing.ThemedColors.ControlBorder, 1);

            SIComboContainer combo = oElement as SIComboContainer;
            combo.FillMouseOverGradient = false;
            // The default selection carries the "Preview All" caption.
            combo.DefaultSelection = new SIComboContainerItem(_defaultText);
            combo.AutoScale = false;

            _comboview = new CheckedComboView();
            // Only the height matters here; the width is given as 0.
            _comboview.SetSize(new Size(0, 20));
            combo.View = _comboview;

            combo.SelectionChanged += OnSelectionChanged;
            combo.DropDownChanged += OnDropDownChanged;

            // The control's height is copied from the combo after the view is attached.
            Height = combo.Height;

            this.oDSTree = new SITree(this);
            this.oDSTree.DisplaySelection = false;
            this.oDSTree.HighlightEntireRow = true;
            this.oDSTree.ImageSize = new System.Drawing.Size(16, 16);
            this.oDSTree.NodeDistance = 8;
            this.oDSTree.RowHeight = 20;
            // Multiple selection with checkboxes lets any subset of fields be checked inside the
            // drop-down.
            this.oDSTree.AllowMultipleSelection = true;
            this.oDSTree.DrawCheckBoxes = true;
            this.oDSTree.HostedWithinComboContainer = true;
            combo.DroppedDownElement = this.oDSTree;

            UpdateItems(null);
        }

        #endregion

        #region Methods

        public void ChangeTitle(string title)
        {
            _comboview.Title = title;
            this.Combo.Invalidate();
        }

        public void UpdateItems(IDbReader reader)
        {
            // On an unusable reader the method returns early and leaves the existing nodes and
            // their check states as they were.
            if (reader == null || reader.TableSchema == null || reader.TableSchema.DataColumns == null)
                return;

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            oDSTree.BeginUpdate();
            // Rebuilding discards all previous check states; every new node starts checked.
            oDSTree.Nodes.Clear();
            for (int i = 0; i < reader.TableSchema.DataColumns.Count; i++)
            {
                // Aliases are stored with tabs replaced and trimmed, matching how GetCheckedFields
                // returns them.
                string text = reader.TableSchema.DataColumns[i].Alias.Replace("\t", TAB).Trim();
                TreeNode node = new TreeNode(text);
                node.AllowUserCheck = true;
                node.Checked = true;
                oDSTree.Nodes.Add(node);
            }
            oDSTree.EndUpdate();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        public bool[] GetFieldsCheckState() {
            // The array is index-aligned with the tree nodes, which in turn follow the schema
            // column order.
            bool[] ret = new bool[this.oDSTree.Nodes.Count];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = this.oDSTree.Nodes[i].Checked;
            return ret;
        }

        private void ApplyCheckingsToAll(bool checkAll)
        {
            if (oDSTree == null || oDSTree.Nodes == null) return;
            for (int i = 0; i < oDSTree.Nodes.Count; i++)
                this.oDSTree.Nodes[i].Checked = checkAll;
        }

        public void CheckAll() {
            ApplyCheckingsToAll(true);
            // The caption is set straight to the default text rather than rebuilt from the
            // selection.
            _comboview.Title = _defaultText;
            Combo.Invalidate();
        }

        public void UncheckAll() {
            ApplyCheckingsToAll(false);
            _comboview.Title = _emptyText;
            Combo.Invalidate();
        }

        public List<string> GetCheckedFields()
        {
            List<string> vis = new List<string>();
            for (int i = 0; i < oDSTree.Nodes.Count; i++)
                if (oDSTree.Nodes[i].Checked)
                    vis.Add(oDSTree.Nodes[i].Text.Replace("\t", CheckedCombo.TAB).Trim());
            return vis;
        }

        public void SetCheckedFields(bool[] vis)
        {
            if (vis == null)
                return;
            // Applies only as many states as both the array and the tree have; extra entries on
            // either side are ignored.
            for (int i = 0; i < vis.Length && i < oDSTree.Nodes.Count; i++)
                this.oDSTree.Nodes[i].Checked = vis[i];
        }

        #endregion

        #region Events

        public event System.EventHandler FieldsSelectionChanged;

        #endregion


        void OnSelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
            // The tree receives a mouse-leave before FieldsSelectionChanged is raised to
            // listeners.
            oDSTree.TriggerMouseLeave(System.EventArgs.Empty);
            if (FieldsSelectionChanged != null) FieldsSelectionChanged(this, System.EventArgs.Empty);
        }
        void OnDropDownChanged(object sender, System.EventArgs e)
        {
            // Runs only when the drop-down has just closed, reattaching the tree to this control's
            // canvas.
            if (!(oElement as SIComboContainer).IsDroppedDown)
                this.oDSTree.SetCanvas(this);
        }

        #region Data Members

        /// <summary>
        /// Every tab character in field texts and captions is replaced with this three-space
        /// string.
        /// </summary>
        public const string TAB = "   ";
        private const string _defaultText = "Preview All";
        private const string _emptyText = "Preview Fields...";
        private CheckedComboView _comboview;

        /// <summary>
        /// Fields Tree.
        /// </summary>
        private SITree oDSTree;
        #endregion


        /// <summary>
        /// Gets SIcomboContainer object contained within this control.
        /// </summary>
        public SIComboContainer Combo
        {
            get
            {
                return Element as SIComboContainer;
            }
        }
    }
}
