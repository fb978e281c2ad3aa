namespace HDFSViewer.ViewModel
{
    using HDFSViewer.Component;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// View model for <see cref="ConnectHDInsightWindow"/> class.
    /// </summary>
    public class ConnectHDInsightWindowVM : NotifyObject
    {
        /// <summary>
        /// Field for <see cref="UserName"/> property.
        /// </summary>
        private string _userName = "hadoop";
        /// <summary>
        /// Field for <see cref="Account"/> property.
        /// </summary>
        private string _account = "examplestorageaccount";
        /// <summary>
        /// Field for <see cref="Key"/> property.
        /// </summary>
        private string _key = "<storage-account-key>";
        /// <summary>
        /// Field for <see cref="ContainerName"/> property.
        /// </summary>
        private string _containerName = "default";

        /// <summary>
        /// Initializes a new instance of the ConnectHDInsightWindowVM class.
        /// </summary>
        public ConnectHDInsightWindowVM()
        {
            // Defaults to true; DoCanOK does not check this flag, so it never enables or disables
            // OK.
            this.AutoCreateContainer = true;
            // OK must exist before any property setter runs, since every setter calls
            // OK.RaiseCanExecuteChanged. The field initializers above write the backing fields
            // directly, so no setter runs before this line.
            this.OK = new DelegateCommand(this.DoOK, this.DoCanOK);
        }

        /// <summary>
        /// Gets or sets user name of HDInsight cluster.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                // Re-evaluates DoCanOK so the OK button updates as soon as this field changes. All
                // four fields that DoCanOK checks notify OK the same way.
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets storage account.
        /// </summary>
        public string Account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("Account");
            }
        }

        /// <summary>
        /// Gets or sets primary key of the linked storage account.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("Key");
            }
        }

        /// <summary>
        /// Gets or sets blob container name of linked storage account.
        /// </summary>
        public string ContainerName
        {
            get
            {
                return _containerName;
            }
            set
            {
                _containerName = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("ContainerName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatically create container if it does not exist.
        /// </summary>
        public bool AutoCreateContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the command which will be executed when Ok Button is clicked.
        /// </summary>
        public DelegateCommand OK
        {
            get;
            set;
        }

        /// <summary>
        /// Executed the <see cref="OK"/> command.
        /// </summary>
        private void DoOK()
        {
        }

        /// <summary>
        /// Determines whether the <see cref="OK"/> command can be executed.
        /// </summary>
        /// <returns>A value indicating whether the <see cref="OK"/> command can be executed.</returns>
        private bool DoCanOK()
        {
            // OK is enabled only when all four connection fields hold a non-whitespace character.
            // Null, "" or "  " in any one of them disables it.
            return !string.IsNullOrWhiteSpace(this.UserName) 
                && !string.IsNullOrWhiteSpace(this.Account) 
                && !string.IsNullOrWhiteSpace(this.Key)
                && !string.IsNullOrWhiteSpace(this.ContainerName);
        }
    }
}
