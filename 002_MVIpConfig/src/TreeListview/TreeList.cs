using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace MVIpConfig.TreeListview
{
    /// <summary>
    /// The tree behind a TreeList: the children of an item, null standing for the root.
    /// </summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
    }

    /// <summary>
    /// One row of a TreeList. The columns bind to Tag, the model's item.
    /// </summary>
    public class TreeNode
    {
        readonly TreeList tree;
        List<TreeNode> nodes;
        bool isExpanded;

        internal TreeNode(TreeList tree, object tag)
        {
            this.tree = tree;
            Tag = tag;
        }

        public object Tag { get; private set; }

        public IList<TreeNode> Nodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = new List<TreeNode>();
                    foreach (object child in tree.Model.GetChildren(Tag))
                        nodes.Add(new TreeNode(tree, child));
                }
                return nodes;
            }
        }

        /// <summary>
        /// Expanding shows the child rows right below this one; collapsing hides them.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value == isExpanded)
                    return;
                if (value)
                {
                    isExpanded = true;
                    tree.ShowRows(this);
                }
                else
                {
                    tree.HideRows(this);
                    isExpanded = false;
                }
            }
        }

        /// <summary>
        /// The rows shown below this one: its children, each followed by its own when expanded.
        /// </summary>
        internal IEnumerable<TreeNode> Shown()
        {
            if (!isExpanded)
                yield break;
            foreach (TreeNode child in Nodes)
            {
                yield return child;
                foreach (TreeNode row in child.Shown())
                    yield return row;
            }
        }
    }

    /// <summary>
    /// A ListView whose rows are the TreeNodes of Model, each expanded node followed by its
    /// children, so SelectedIndex counts rows in that order.
    /// </summary>
    public class TreeList : ListView
    {
        readonly ObservableCollection<TreeNode> rows = new ObservableCollection<TreeNode>();
        readonly List<TreeNode> roots = new List<TreeNode>();
        ITreeModel model;

        public TreeList()
        {
            ItemsSource = rows;
        }

        public ITreeModel Model
        {
            get { return model; }
            set
            {
                model = value;
                roots.Clear();
                rows.Clear();
                if (model == null)
                    return;
                foreach (object item in model.GetChildren(null))
                {
                    TreeNode node = new TreeNode(this, item);
                    roots.Add(node);
                    rows.Add(node);
                }
            }
        }

        /// <summary>
        /// The root nodes.
        /// </summary>
        public IList<TreeNode> Nodes
        {
            get { return roots; }
        }

        internal void ShowRows(TreeNode node)
        {
            int index = rows.IndexOf(node);
            if (index < 0)
                return;
            foreach (TreeNode row in node.Shown())
                rows.Insert(++index, row);
        }

        internal void HideRows(TreeNode node)
        {
            int index = rows.IndexOf(node);
            if (index < 0)
                return;
            foreach (TreeNode row in node.Shown())
                rows.RemoveAt(index + 1);
        }
    }
}
