namespace HDFSViewer.View
{
    using System.Windows;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for ConnectHDInsightWindow.xaml
    /// </summary>
    public partial class ConnectHDInsightWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the ConnectHDInsightWindow class.
        /// </summary>
        public ConnectHDInsightWindow()
        {
            InitializeComponent();
            this.DataContext = new ConnectHDInsightWindowVM();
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
