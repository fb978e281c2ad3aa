namespace HDFSViewer.View
{
    using System.Windows;
    using System.Windows.Controls;
    using HDFSViewer.Model;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for FileDetailControl.xaml
    /// </summary>
    public partial class FileDetailControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the FileDetailControl class.
        /// </summary>
        /// <param name="mainView">The main window view model.</param>
        /// <param name="model">The file model object.</param>
        public FileDetailControl(MainWindowVM mainView, HDFSNodeModel model)
        {
            InitializeComponent();
            // Each control builds its own view model from one file model and is also given the
            // main window view model.
            this.DataContext = new FileDetailControlVM(mainView, model);
        }
    }
}
