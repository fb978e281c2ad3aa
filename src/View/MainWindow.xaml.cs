namespace HDFSViewer.View
{
    using System.Windows;
    using System.Windows.Controls;
    using HDFSViewer.Model;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The window passes itself to its view model. The context menu handler casts
            // DataContext back to MainWindowVM, so the data context must stay that type.
            this.DataContext = new MainWindowVM(this);
        }

        /// <summary>
        /// Triggered before context menu opening to pop up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void MainTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            (this.DataContext as MainWindowVM).RaiseDirectoryFunctionCanExecuteChanged();
        }

        /// <summary>
        /// Triggered when the selected tree node changes; TreeView.SelectedItem can't be bound.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void MainTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            (this.DataContext as MainWindowVM).SelectedHDFSNodeModel = e.NewValue as HDFSNodeModel;
        }
    }
}
