// Stand-in for AvalonDock's layout model (Xceed.Wpf.AvalonDock.Layout), which no registry here
// serves: the root, panel, document pane and documents that HDFSViewer's main window nests.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty("RootPanel")]
    public class LayoutRoot
    {
        public LayoutPanel RootPanel { get; set; }
    }

    [ContentProperty("Children")]
    public class LayoutPanel
    {
        public LayoutPanel()
        {
            Children = new Collection<LayoutDocumentPane>();
        }

        public Collection<LayoutDocumentPane> Children { get; private set; }
    }

    [ContentProperty("Children")]
    public class LayoutDocumentPane
    {
        public LayoutDocumentPane()
        {
            Children = new ObservableCollection<LayoutContent>();
        }

        public ObservableCollection<LayoutContent> Children { get; private set; }

        public void InsertChildAt(int index, LayoutContent child)
        {
            Children.Insert(index, child);
        }
    }

    public abstract class LayoutContent : INotifyPropertyChanged
    {
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ContentId { get; set; }

        public string Title { get; set; }

        public object Content { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }
    }

    public class LayoutDocument : LayoutContent
    {
    }
}
