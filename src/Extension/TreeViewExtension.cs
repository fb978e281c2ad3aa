using System.Windows.Controls;

namespace HDFSViewer.Extension
{
    /// <summary>
    /// Expands only items whose containers have already been generated.
    /// </summary>
    public static class TreeViewExtension
    {
        public static void ExpandAll(this TreeView treeView)
        {
            ExpandAllItems(treeView);
        }

        /// <summary>
        /// Called recursively with each TreeViewItem as the next ItemsControl.
        /// </summary>
        private static void ExpandAllItems(ItemsControl control)
        {
            if (control == null)
            {
                return;
            }

            foreach (object item in control.Items)
            {
                TreeViewItem tvi = control.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                //the item is being virtualized, therefore no container is available, we won't try and expand
                //since the code above would find a null TreeViewItem
                if (tvi == null || !tvi.HasItems)
                {
                    continue;
                }

                //expand and process the child items
                tvi.IsExpanded = true;
                // The recursion reaches only children that already have containers.
                ExpandAllItems(tvi);
            }
        }
    }
}
