/*
 * Holds the parent path the new-directory dialog was opened with and the name typed into it. The
 * OK command is enabled only while DirectoryName has non-whitespace text, and its setter
 * re-queries OK on every change.
 */
using HDFSViewer.Component;
using Microsoft.Practices.Prism.Commands;
using System.Windows;

namespace HDFSViewer.ViewModel
{
    public class AddDirectoryWindowVM : NotifyObject
    {
        private string _path = null;
        public string Path
        {
            get
            {
                return this._path;
            }
            set
            {
                this._path = value;
                RaisePropertyChanged("Path");
            }
        }

        private string _directoryName = null;
        public string DirectoryName
        {
            get
            {
                return this._directoryName;
            }
            set
            {
                this._directoryName = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("DirectoryName");
            }
        }

        public DelegateCommand OK { get; set; }

        public AddDirectoryWindowVM(string path)
        {
            this.Path = path;
            // Path is set before OK exists, which works only because the Path setter does not
            // touch OK; setting DirectoryName here would throw.
            this.OK = new DelegateCommand(DoOK, DoCanOK);
        }

        private void DoOK()
        {
        }

        private bool DoCanOK()
        {
            if (!string.IsNullOrWhiteSpace(this.DirectoryName))
            {
                return true;
            }
            return false;
        }
    }
}
