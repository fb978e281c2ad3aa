/*
 * An entry in the operation log with a type label, info text, result text and a status icon path.
 * Message joins info and result with a space, so the setters for both also raise a change for
 * Message. ChangeStatus maps a LogStatus to an icon path. ChangeStatusWithDispatcherInvoke does
 * that and sets Result on the application's dispatcher thread, so background continuations such as
 * the HDFS download can update a bound log.
 */
using HDFSViewer.Component;
using HDFSViewer.Enum;
using System.Windows;

namespace HDFSViewer.Model
{
    public class OperationLogModel : NotifyObject
    {
        /// <summary>
        /// Stock texts for Result; the download sets Result_OK on success.
        /// </summary>
        public const string Result_Processing = "Processing...";
        public const string Result_OK = "OK";
        public const string Result_Failed = "Failed";

        public string Type { get; set; }

        private string _status = null;
        private string _info = null;
        private string _result = null;

        /// <summary>
        /// Info is written to the field, so no notification fires during construction. Status and
        /// Result start null.
        /// </summary>
        public OperationLogModel(string type , string info) 
        {
            this.Type = type;
            this._info = info;
        }

        public string Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
                this.RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        ///     显示在界面上的消息
        /// </summary>
        public string Message
        {
            get
            {
                // With a null result this is info plus a trailing space, e.g. "Upload a.txt ".
                return this._info + " " + this._result;
            }
        }

        public string Info
        {
            get
            {
                return this._info;
            }
            set
            {
                this._info = value;
                this.RaisePropertyChanged("Info");
                this.RaisePropertyChanged("Message");
            }
        }

        public string Result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
                this.RaisePropertyChanged("Result");
                this.RaisePropertyChanged("Message");
            }
        }

        /// <summary>
        /// Any other LogStatus value leaves Status unchanged.
        /// </summary>
        public void ChangeStatus(LogStatus status)
        {
            if (status == LogStatus.Loading)
            {
                this.Status = "\\View\\GIF\\Loading.gif";
            }
            else if (status == LogStatus.Success)
            {
                this.Status = "\\View\\SmallImage\\Success.png";
            }
            else if (status == LogStatus.Failed)
            {
                this.Status = "\\View\\SmallImage\\Failed.png";
            }
        }

        public void ChangeStatus(LogStatus status , string result)
        {
            this.ChangeStatus(status);
            this.Result = result;
        }

        public void ChangeStatusWithDispatcherInvoke(LogStatus status, string result)
        {
            // Invoke blocks the calling thread until the UI thread has run the update, and it
            // needs Application.Current to exist.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    this.ChangeStatus(status);
                    this.Result = result;
                });
        }
    }
}
