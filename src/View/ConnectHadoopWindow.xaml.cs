namespace HDFSViewer.View
{
    using System.Windows;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for ConnectHadoopWindow.xaml
    /// </summary>
    public partial class ConnectHadoopWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the ConnectHadoopWindow class.
        /// </summary>
        public ConnectHadoopWindow()
        {
            InitializeComponent();
            this.DataContext = new ConnectHadoopWindowVM();
        }

        /// <summary>
        /// Triggered when OK button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Triggered when Cancel button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
