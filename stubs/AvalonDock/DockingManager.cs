// Stand-in for AvalonDock's DockingManager (Xceed.Wpf.AvalonDock), which no registry here serves.
// It shows the documents of the layout's document panes as tabs: each tab is headed by the
// document's Title, holds its Content and follows its IsSelected.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : TabControl
    {
        private LayoutRoot _layout;

        public DockingManager()
        {
            Style tab = new Style(typeof(TabItem));
            tab.Setters.Add(new Setter(HeaderedContentControl.HeaderProperty, new Binding("Title")));
            tab.Setters.Add(new Setter(ContentControl.ContentProperty, new Binding("Content")));
            tab.Setters.Add(new Setter(Selector.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            ItemContainerStyle = tab;
        }

        public LayoutRoot Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
                LayoutDocumentPane pane = _layout.RootPanel.Children.FirstOrDefault();
                ItemsSource = pane == null ? null : pane.Children;
            }
        }
    }
}
