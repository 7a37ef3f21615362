// ExpTreeLib here is written over System.IO: the Windows shell namespace (IShellFolder) it stood on does not exist under Mono.
using System;
using System.IO;
using System.Windows.Forms;

namespace ValsaTo.Core.ExpTreeLib
{
    /// <summary>
    /// A folder tree. Each node holds a folder's CShItem and reads its subfolders when first expanded;
    /// selecting a node raises ExpTreeNodeSelected. The start folder is selected when the control loads.
    /// </summary>
    public class ExpTree : UserControl
    {
        public enum StartDir
        {
            Desktop
        }

        public delegate void ExpTreeNodeSelectedEventHandler(string selPath, CShItem item);

        public event ExpTreeNodeSelectedEventHandler ExpTreeNodeSelected;

        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Sorted = true };
        private StartDir _startUpDirectory;

        public ExpTree()
        {
            _tree.BeforeExpand += Tree_BeforeExpand;
            _tree.AfterSelect += Tree_AfterSelect;
            _tree.AfterLabelEdit += Tree_AfterLabelEdit;
            Controls.Add(_tree);
            StartUpDirectory = StartDir.Desktop;
        }

        public StartDir StartUpDirectory
        {
            get { return _startUpDirectory; }
            set
            {
                _startUpDirectory = value;
                _tree.Nodes.Clear();
                TreeNode root = MakeNode(CShItem.GetDeskTop());
                _tree.Nodes.Add(root);
                root.Expand();
            }
        }

        public bool AllowFolderRename
        {
            get { return _tree.LabelEdit; }
            set { _tree.LabelEdit = value; }
        }

        public bool ShowRootLines
        {
            get { return _tree.ShowRootLines; }
            set { _tree.ShowRootLines = value; }
        }

        /// <summary>
        /// Expands the node of the selected folder and, in it, the node of item, which is selected when select is set.
        /// </summary>
        public bool ExpandANode(CShItem item, bool select)
        {
            TreeNode parent = _tree.SelectedNode ?? _tree.Nodes[0];
            parent.Expand();
            foreach (TreeNode node in parent.Nodes)
            {
                if (((CShItem)node.Tag).Path != item.Path) continue;
                node.Expand();
                if (select) _tree.SelectedNode = node;
                return true;
            }
            return false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_tree.SelectedNode == null) _tree.SelectedNode = _tree.Nodes[0];
        }

        /// <summary>
        /// A node with one empty child, so that it shows as expandable until its subfolders are read.
        /// </summary>
        private static TreeNode MakeNode(CShItem item)
        {
            var node = new TreeNode(item.DisplayName) { Tag = item };
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null) return;
            e.Node.Nodes.Clear();
            foreach (CShItem item in ((CShItem)e.Node.Tag).GetItems())
            {
                if (item.IsFolder) e.Node.Nodes.Add(MakeNode(item));
            }
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var item = (CShItem)e.Node.Tag;
            if (ExpTreeNodeSelected != null) ExpTreeNodeSelected(item.Path, item);
        }

        /// <summary>
        /// Renames the folder on disk; its node then reads its subfolders again under the new path.
        /// </summary>
        private void Tree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            var item = (CShItem)e.Node.Tag;
            e.CancelEdit = true;
            if (string.IsNullOrEmpty(e.Label) || item.Parent == null || item.IsDisk) return;
            string newPath = Path.Combine(Path.GetDirectoryName(item.Path), e.Label);
            try
            {
                Directory.Move(item.Path, newPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            TreeNode node = MakeNode(new CShItem(new DirectoryInfo(newPath), item.Parent));
            e.Node.Parent.Nodes.Insert(e.Node.Index, node);
            e.Node.Remove();
            _tree.SelectedNode = node;
        }
    }
}
