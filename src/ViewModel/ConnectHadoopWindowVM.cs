/*
 * Holds the host:port text and user name for the connect dialog, starting from preset defaults.
 * The OK command is enabled only when both are usable. Each setter re-queries OK's CanExecute
 * before notifying the view.
 */
using HDFSViewer.Component;
using Microsoft.Practices.Prism.Commands;
using System;

namespace HDFSViewer.ViewModel
{
    public class ConnectHadoopWindowVM : NotifyObject
    {
        /// <summary>
        /// Field initialisers bypass the setters, which matters because OK is still null until the
        /// constructor runs.
        /// </summary>
        private string _connectionString = "192.168.8.100:50070";
        public string ConnectionString
        {
            get
            {
                return this._connectionString;
            }
            set
            {
                this._connectionString = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("ConnectionString");
            }
        }

        private string _userName = "hadoop";
        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
                this.OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("UserName");
            }
        }

        public DelegateCommand OK { get; set; }

        public ConnectHadoopWindowVM()
        {
            this.OK = new DelegateCommand(DoOK, DoCanOK);
        }

        private void DoOK()
        {
        }

        private bool DoCanOK()
        {
            // "host:50070" splits into two parts with port 50070 and passes. "host", "host:0",
            // "host:abc" and "a:b:1" fail. RemoveEmptyEntries makes ":50070" a single part, which
            // also fails. A null ConnectionString throws here.
            string[] connections = this.ConnectionString.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            int port = 0;
            if (connections.Length == 2 && int.TryParse(connections[1], out port) && port > 0 && !string.IsNullOrWhiteSpace(this.UserName))
            {
                return true;
            }
            return false;
        }
    }
}
