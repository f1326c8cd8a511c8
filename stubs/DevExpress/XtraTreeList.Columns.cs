// Stand-in for the DevExpress tree list, written for this project: the columns of a tree list.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>A column; the tree shows the first one, its cells reaching the right edge whatever the Width.</summary>
    public class TreeListColumn
    {
        private int width = 150, minWidth = 20, visibleIndex = -1;
        private bool visible;

        internal TreeListColumn(TreeList treeList, int absoluteIndex)
        {
            TreeList = treeList;
            AbsoluteIndex = absoluteIndex;
        }

        public TreeList TreeList { get; }

        public int AbsoluteIndex { get; }

        public int Width { get => width; set { width = Math.Max(value, minWidth); TreeList.LayoutChanged(); } }

        public int MinWidth { get => minWidth; set { minWidth = Math.Max(0, value); Width = width; } }

        public bool Visible
        {
            get => visible;
            set { visible = value; visibleIndex = Math.Max(0, visibleIndex); TreeList.LayoutChanged(); }
        }

        public int VisibleIndex
        {
            get => visible ? visibleIndex : -1;
            set { visibleIndex = value; visible = value >= 0; TreeList.LayoutChanged(); }
        }

        /// <summary>Editor settings; a RepositoryItemTextEdit is copied into each editor opened on this column.</summary>
        public RepositoryItem ColumnEdit { get; set; }

        /// <summary>Sets Width to fit the widest text (of the nodes not hidden by collapsed parents with TreeList.BestFitVisibleOnly).</summary>
        public void BestFit() => Width = TreeList.CalcBestWidth(this);
    }

    public class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly List<TreeListColumn> list = new List<TreeListColumn>();
        private readonly TreeList treeList;

        internal TreeListColumnCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public int Count => list.Count;

        public TreeListColumn this[int index] => list[index];

        /// <summary>Adds a column, hidden until Visible or VisibleIndex is set.</summary>
        public TreeListColumn Add()
        {
            TreeListColumn column = new TreeListColumn(treeList, list.Count);
            list.Add(column);
            treeList.LayoutChanged();
            return column;
        }

        public IEnumerator<TreeListColumn> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
