// Stand-in for the DevExpress tree list, written for this project: tree nodes and node collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node, made and added by TreeList.AppendNode (a subclass through its CreateCustomNode event).</summary>
    public class TreeListNode
    {
        private object[] values = new object[0];
        private bool expanded, hasChildren;
        private int imageIndex = -1, selectImageIndex = -1;

        public TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            Owner = owner;
            Nodes = new TreeListNodes(owner?.TreeList, this);
        }

        public int Id { get; }

        public object Tag { get; set; }

        /// <summary>The tree that shows the node; null before it is added and after it (or a parent) is removed.</summary>
        public TreeList TreeList => Attached && (ParentNode == null || ParentNode.TreeList != null) ? Owner.TreeList : null;

        public TreeListNodes Nodes { get; }

        public TreeListNode ParentNode => Owner?.ParentNode;

        /// <summary>True with child nodes; can be set to show an expand button before any child exists.</summary>
        public bool HasChildren { get => hasChildren || Nodes.Count > 0; set { hasChildren = value; TreeList?.LayoutChanged(); } }

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        /// <summary>Expanding raises BeforeExpand (which may cancel it) and AfterExpand; collapsing raises AfterCollapse.</summary>
        public bool Expanded
        {
            get => expanded;
            set
            {
                TreeList tree = TreeList;
                if (value == expanded || value && tree != null && !tree.RaiseBeforeExpand(this)) return;
                expanded = value;
                tree?.OnNodeExpandedChanged(this);
            }
        }

        /// <summary>Setting it adds the node to TreeList.Selection or removes it, raising SelectionChanged.</summary>
        public bool Selected
        {
            get => TreeList?.Selection.Contains(this) == true;
            set
            {
                if (value) TreeList?.Selection.Add(this);
                else TreeList?.Selection.Remove(this);
            }
        }

        public bool Focused => TreeList != null && TreeList.FocusedNode == this;

        /// <summary>Index into TreeList.SelectImageList of the image shown while the node is not focused.</summary>
        public int ImageIndex { get => imageIndex; set { imageIndex = value; TreeList?.InvalidateView(); } }

        /// <summary>Index of the image shown while the node is focused (ImageIndex when negative).</summary>
        public int SelectImageIndex { get => selectImageIndex; set { selectImageIndex = value; TreeList?.InvalidateView(); } }

        public TreeListNode NextVisibleNode => TreeList?.GetVisibleNeighbour(this, 1);

        public TreeListNode PrevVisibleNode => TreeList?.GetVisibleNeighbour(this, -1);

        /// <summary>
        /// The top-left corner of the node's cell in client coordinates (a Cell hit), also when scrolled out of
        /// view; Point.Empty while a collapsed parent hides the node.
        /// </summary>
        public Point Location => TreeList?.GetNodeLocation(this) ?? Point.Empty;

        /// <summary>The value of a column, given as a TreeListColumn or a column index.</summary>
        public object this[object column] { get => GetValue(column); set => SetValue(column, value); }

        internal TreeListNodes Owner { get; }

        internal bool Attached { get; set; }

        public object GetValue(object column)
        {
            int i = IndexOf(column);
            return i >= 0 && i < values.Length ? values[i] : null;
        }

        public void SetValue(object column, object value)
        {
            int i = IndexOf(column);
            if (i < 0) return;
            if (i >= values.Length) Array.Resize(ref values, i + 1);
            values[i] = value;
            TreeList?.InvalidateView();
        }

        public void Expand() => Expanded = true;

        /// <summary>Expands this node and all below it (children added by BeforeExpand too).</summary>
        public void ExpandAll()
        {
            Expanded = true;
            for (int i = 0; i < Nodes.Count; i++) Nodes[i].ExpandAll();
        }

        internal void SetValues(object[] newValues) => values = (object[])newValues.Clone();

        private static int IndexOf(object column) => column is TreeListColumn c ? c.AbsoluteIndex : column is int i ? i : -1;
    }

    /// <summary>The child nodes of a node, or the top-level nodes of a tree (ParentNode null).</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> list = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        public TreeList TreeList { get; }

        public TreeListNode ParentNode { get; }

        public int Count => list.Count;

        public TreeListNode this[int index] => list[index];

        /// <summary>Removes all nodes; they leave the selection, and the focus moves off them to ParentNode (or the first node).</summary>
        public void Clear()
        {
            if (list.Count == 0) return;
            foreach (TreeListNode node in list) node.Attached = false;
            list.Clear();
            TreeList?.OnNodesRemoved(ParentNode);
        }

        public IEnumerator<TreeListNode> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal int IndexOf(TreeListNode node) => list.IndexOf(node);

        internal void Add(TreeListNode node)
        {
            list.Add(node);
            node.Attached = true;
        }
    }
}
