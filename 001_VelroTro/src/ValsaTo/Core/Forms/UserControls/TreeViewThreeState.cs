using System.Drawing;
using System.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls
{
    /// <summary>
    /// The cleaning-tools tree: checking a node checks all its descendants (each one raises
    /// BeforeCheck, so a handler can still cancel it), and a node whose descendants are only
    /// partly checked shows a partial mark in its check box.
    /// </summary>
    public class TreeViewThreeState : TreeView
    {
        private bool _cascading;

        public TreeViewThreeState()
        {
            CheckBoxes = true;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (_cascading)
            {
                return;
            }

            _cascading = true;
            try
            {
                SetChecked(e.Node.Nodes, e.Node.Checked);
            }
            finally
            {
                _cascading = false;
            }
            Invalidate();
        }

        private static void SetChecked(TreeNodeCollection nodes, bool value)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked != value)
                {
                    node.Checked = value;
                }
                if (node.Checked == value)
                {
                    SetChecked(node.Nodes, value);
                }
            }
        }

        /// <summary>
        /// True when some, but not all, of the node's descendants are checked.
        /// </summary>
        public static bool IsPartial(TreeNode node)
        {
            int all = 0, chk = 0;
            Count(node.Nodes, ref all, ref chk);
            return chk > 0 && chk < all;
        }

        private static void Count(TreeNodeCollection nodes, ref int all, ref int chk)
        {
            foreach (TreeNode node in nodes)
            {
                all++;
                if (node.Checked)
                {
                    chk++;
                }
                Count(node.Nodes, ref all, ref chk);
            }
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            var selected = (e.State & TreeNodeStates.Selected) != 0 && Focused;
            e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : new SolidBrush(BackColor), e.Bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, e.Bounds,
                selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter);
            if (e.Node.Nodes.Count > 0 && IsPartial(e.Node))
            {
                // The check box stands just left of the text: a partial mark replaces its tick.
                var box = new Rectangle(e.Bounds.X - 17, e.Bounds.Y + (e.Bounds.Height - 9) / 2, 9, 9);
                e.Graphics.FillRectangle(Brushes.White, box);
                box.Inflate(-2, -2);
                e.Graphics.FillRectangle(Brushes.DimGray, box);
            }
        }
    }
}
