// Stand-in for the Syncfusion tree control (a paid library, outside the project): a list of nodes drawn
// in their text colours, with single or multiple selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeSelectionMode
    {
        Single,
        MultiSelect
    }

    public class TreeNodeAdvStyleInfo
    {
        public bool EnsureDefaultOptionedChild { get; set; }
    }

    public class StyleNamePair
    {
        public string Name { get; private set; }
        public TreeNodeAdvStyleInfo Style { get; private set; }

        public StyleNamePair(string name, TreeNodeAdvStyleInfo style)
        {
            Name = name;
            Style = style;
        }
    }

    /// <summary>A node of the tree. The nodes here have no children, so a node has no parent.</summary>
    public class TreeNodeAdv
    {
        private Color textColor = SystemColors.WindowText;

        public string Text { get; set; }
        public TreeViewAdv TreeView { get; internal set; }
        /// <summary>
        /// Parent is never assigned in this stub, so it is always null; in Syncfusion, a node added
        /// to another node's Nodes has that node as its Parent.
        /// </summary>
        public TreeNodeAdv Parent { get; private set; }
        public bool IsVisible { get { return TreeView != null; } }

        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                if (TreeView != null)
                    TreeView.Invalidate();
            }
        }

        /// <summary>Expands the nodes below this one (there are none).</summary>
        public void ExpandAll()
        {
        }
    }

    public class TreeNodeAdvCollection : IEnumerable<TreeNodeAdv>
    {
        private readonly List<TreeNodeAdv> nodes = new List<TreeNodeAdv>();
        private readonly TreeViewAdv tree;

        internal TreeNodeAdvCollection(TreeViewAdv tree)
        {
            this.tree = tree;
        }

        public int Count { get { return nodes.Count; } }
        public TreeNodeAdv this[int index] { get { return nodes[index]; } }

        public void Add(TreeNodeAdv node)
        {
            node.TreeView = tree;
            nodes.Add(node);
            tree.NodesChanged();
        }

        public int IndexOf(TreeNodeAdv node)
        {
            return nodes.IndexOf(node);
        }

        public IEnumerator<TreeNodeAdv> GetEnumerator() { return nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// The nodes a row each. A click selects a node; in MultiSelect a Ctrl+click adds it to the selection or
    /// takes it out. SelectedNode is the node selected last.
    /// </summary>
    public class TreeViewAdv : ScrollableControl, ISupportInitialize
    {
        private readonly List<TreeNodeAdv> selectedNodes = new List<TreeNodeAdv>();

        public TreeViewAdv()
        {
            Nodes = new TreeNodeAdvCollection(this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
            TabStop = true;
            SetStyle(ControlStyles.Selectable, true);
        }

        public event EventHandler AfterSelect;

        public TreeNodeAdvCollection Nodes { get; private set; }
        /// <summary>
        /// Pairs added here are only kept, and this stub never applies them to any node; Syncfusion
        /// uses them as named base styles that nodes can refer to.
        /// </summary>
        public List<StyleNamePair> BaseStylePairs { get; } = new List<StyleNamePair>();
        /// <summary>
        /// These labels are never added to the control, so help text and tool tips set on them are
        /// not shown in this stub, unlike Syncfusion, which displays them.
        /// </summary>
        public Label HelpTextControl { get; } = new Label();
        public Label ToolTipControl { get; } = new Label();
        public TreeSelectionMode SelectionMode { get; set; }
        public bool HideSelection { get; set; } = true;
        public BrushInfo InactiveSelectedNodeBackground { get; set; }
        public TreeNodeAdv ActiveNode { get; set; }
        public IList<TreeNodeAdv> SelectedNodes { get { return selectedNodes.AsReadOnly(); } }

        public TreeNodeAdv SelectedNode
        {
            get { return selectedNodes.LastOrDefault(); }
            set { ChangeSelection(value, false); }
        }

        private int RowHeight { get { return Font.Height + 4; } }

        public void BeginInit() { }
        public void EndInit() { }

        internal void NodesChanged()
        {
            AutoScrollMinSize = new Size(0, Nodes.Count * RowHeight);
            Invalidate();
        }

        public void EnsureVisible(TreeNodeAdv node)
        {
            int top = Nodes.IndexOf(node) * RowHeight;
            if (top < -AutoScrollPosition.Y || top + RowHeight > ClientSize.Height - AutoScrollPosition.Y)
                AutoScrollPosition = new Point(0, top);
            Invalidate();
        }

        private void ChangeSelection(TreeNodeAdv node, bool toggle)
        {
            if (!toggle)
                selectedNodes.Clear();
            if (node != null && !(toggle && selectedNodes.Remove(node)))
                selectedNodes.Add(node);
            Invalidate();
            if (AfterSelect != null)
                AfterSelect(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row = (e.Y - AutoScrollPosition.Y) / RowHeight;
            if (row < Nodes.Count)
                ChangeSelection(Nodes[row], SelectionMode == TreeSelectionMode.MultiSelect && (ModifierKeys & Keys.Control) != 0);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        /// <summary>Selected rows are highlighted while focused, else in InactiveSelectedNodeBackground unless HideSelection.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < Nodes.Count; i++)
            {
                Rectangle row = new Rectangle(0, i * RowHeight + AutoScrollPosition.Y, ClientSize.Width, RowHeight);
                TreeNodeAdv node = Nodes[i];
                bool highlighted = selectedNodes.Contains(node) && (Focused || !HideSelection);
                if (highlighted)
                    using (Brush brush = new SolidBrush(Focused || InactiveSelectedNodeBackground == null ? SystemColors.Highlight : InactiveSelectedNodeBackground.BackColor))
                        e.Graphics.FillRectangle(brush, row);
                Color text = highlighted && node.TextColor == SystemColors.WindowText ? SystemColors.HighlightText : node.TextColor;
                TextRenderer.DrawText(e.Graphics, node.Text, Font, row, text, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }
    }
}

namespace Syncfusion.Drawing
{
    public class BrushInfo
    {
        public Color BackColor { get; private set; }

        public BrushInfo(Color backColor)
        {
            BackColor = backColor;
        }
    }
}

namespace Syncfusion.Styles { internal class Imported { } }
