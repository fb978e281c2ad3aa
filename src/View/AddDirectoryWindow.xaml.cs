namespace HDFSViewer.View
{
    using System.Windows;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for AddDirectoryWindow.xaml
    /// </summary>
    public partial class AddDirectoryWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the AddDirectoryWindow class.
        /// </summary>
        /// <param name="path">The creation path.</param>
        public AddDirectoryWindow(string path)
        {
            InitializeComponent();
            // The name box is focused after the data context is set, so the user can type the
            // directory name without clicking first.
            this.DataContext = new AddDirectoryWindowVM(path);
            this.txtDirectoryName.Focus();
        }

        /// <summary>
        /// Triggered when OK button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // For a window opened with ShowDialog, setting DialogResult closes it, and ShowDialog
            // returns true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Triggered when Cancel button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Returns false so the caller can tell Cancel apart from OK.
            this.DialogResult = false;
        }
    }
}
