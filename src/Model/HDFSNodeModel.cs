/*
 * A tree node for an HDFS root, directory or file, holding its name, two path forms, a parent link
 * and an observable child collection. ExpandAll and CollapseAll walk the subtree depth-first and
 * set IsExpended on every node. Because that setter raises a change notification, a tree view
 * bound to it follows. IsLoaded only starts as false here; whoever fills Childs is expected to set
 * it.
 */
using HDFSViewer.Component;
using HDFSViewer.Enum;
using System.Collections.ObjectModel;

namespace HDFSViewer.Model
{
    /// <summary>
    ///     HDFS节点
    /// </summary>
    public class HDFSNodeModel : NotifyObject
    {
        /// <summary>
        ///     文件夹名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     查询使用的路径
        /// </summary>
        public string QueryPath { get; set; }

        /// <summary>
        ///     拼接使用的路径
        /// </summary>
        public string JoinPath { get; set; }

        private bool _isExpended = false;
        /// <summary>
        ///     是否已展开
        /// </summary>
        public bool IsExpended
        {
            get
            {
                return this._isExpended;
            }
            set
            {
                this._isExpended = value;
                RaisePropertyChanged("IsExpended");
            }
        }

        /// <summary>
        ///     类型
        /// </summary>
        public NodeType Type { get; set; }

        /// <summary>
        ///     是否加载了子文件夹
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        ///     父文件夹
        /// </summary>
        public HDFSNodeModel Parent { get; set; }

        /// <summary>
        ///     子文件夹
        /// </summary>
        public ObservableCollection<HDFSNodeModel> Childs { get; set; }

        /// <summary>
        /// this() runs first, so Childs exists and IsLoaded is false before the fields below are
        /// set.
        /// </summary>
        public HDFSNodeModel(NodeType type, string name, string queryPath , HDFSNodeModel parent) : this()
        {
            this.Type = type;
            this.QueryPath = queryPath;
            // Root's JoinPath is empty so that adding "/" and a child name gives "/a" rather than
            // "//a"; "/user" stays "/user".
            this.JoinPath = queryPath == "/" ? string.Empty : queryPath;
            this.Parent = parent;
            this.Name = name;
        }

        public HDFSNodeModel() 
        {
            this.IsLoaded = false;
            this.Childs = new ObservableCollection<HDFSNodeModel>();
        }

        public void ExpandAll()
        {
            this.IsExpended = true;
            // Reaches only children already in Childs; nodes not yet loaded add nothing.
            foreach (var item in this.Childs)
            {
                item.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            this.IsExpended = false;
            foreach (var item in this.Childs)
            {
                item.CollapseAll();
            }
        }
    }
}
