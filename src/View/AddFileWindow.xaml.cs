namespace HDFSViewer.View
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using HDFSViewer.ViewModel;

    /// <summary>
    /// Interaction logic for AddFileWindow.xaml
    /// </summary>
    public partial class AddFileWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the AddFileWindow class.
        /// </summary>
        /// <param name="path">Directory path.</param>
        /// <param name="name">File name.</param>
        /// <param name="nameIsReadonly">A value indicating whether file name is readonly.</param>
        public AddFileWindow(string path, string name, bool nameIsReadonly)
        {
            InitializeComponent();
            this.DataContext = new AddFileWindowVM(path, name, nameIsReadonly);
            // A read-only name means the dialog targets an existing file, so it shows the append
            // icon. Otherwise it shows the add-file icon.
            if (nameIsReadonly)
            {
                // Pack URIs load images compiled into the application assembly. Each image must be
                // built as a Resource, or this line throws.
                this.Icon = new BitmapImage(new Uri(@"pack://application:,,,/View/Image/Append.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                this.Icon = new BitmapImage(new Uri(@"pack://application:,,,/View/Image/AddFile.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Triggered when Save button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // This is the only handler that sets DialogResult. Closing the window any other way
            // makes ShowDialog return false.
            this.DialogResult = true;
        }
    }
}
