/*
 * Shows a slice of a remote file's bytes, either decoded as text in a chosen encoding or as hex.
 * The LoadData command is enabled only when Offset and Length parse as integers with offset at
 * least zero and length above zero. Running it clears Content, adds a log entry and asks HDFS to
 * open the file at that range. The response body is then copied into memory, and on the dispatcher
 * thread the bytes are stored, rendered and the log entry updated. Changing SelectedEncoding
 * re-renders the last loaded bytes without loading them again.
 */
using HDFSViewer.Component;
using HDFSViewer.Enum;
using HDFSViewer.Model;
using HDFSViewer.Utility;
using Microsoft.Practices.Prism.Commands;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace HDFSViewer.ViewModel
{
    public class FileDetailControlVM:NotifyObject
    {
        public MainWindowVM MainView { get; set; }
        public HDFSNodeModel Model { get; set; }
        /// <summary>
        /// Starts as an empty array rather than null, so switching encoding before any load still
        /// has bytes to render.
        /// </summary>
        private byte[] _originalData = new byte[0];
        private string _content = null;
        public string Content { get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("Content");
            }
        }
        private string _selectedEncoding = "UTF8";
        public string SelectedEncoding { get { return _selectedEncoding; }
            set
            {
                _selectedEncoding = value;
                RaisePropertyChanged("SelectedEncoding");
                // HEX renders each byte as two hex digits joined by dashes, so bytes 0x48, 0x69
                // become "48-69"; any other name is passed to EncodingUtility.ConvertEncoding to
                // choose a decoder.
                if (_selectedEncoding == "HEX")
                {
                    this.Content = BitConverter.ToString(_originalData);
                }
                else
                {
                    this.Content = EncodingUtility.ConvertEncoding(_selectedEncoding).GetString(_originalData);
                }
            }
        }

        /// <summary>
        /// Both are kept as the raw text the user edits and are parsed only in DoCanLoadData and
        /// DoLoadData.
        /// </summary>
        private string _offset = "0";
        private string _length = "1000";

        public FileDetailControlVM(MainWindowVM mainView,HDFSNodeModel model)
        {
            this.Model = model;
            this.MainView = mainView;
            this.LoadData = new DelegateCommand(DoLoadData, DoCanLoadData);

        }

        public string Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                RaisePropertyChanged("Offset");
                // Each edit re-evaluates DoCanLoadData, so the command's enabled state follows the
                // text.
                this.LoadData.RaiseCanExecuteChanged();
            }
        }
        public string Length
        {
            get { return _length; }
            set
            {
                _length = value;
                RaisePropertyChanged("Length");
                this.LoadData.RaiseCanExecuteChanged();
            }
        }
        


        public DelegateCommand LoadData { get; set; }

        private void DoLoadData()
        {
            this.Content = null;
            OperationLogModel log = this.MainView.AddLog(LogType.GetFileContent, LogStatus.Loading, "path = " + this.Model.QueryPath+" Offset = "+this.Offset+" Length = "+Length, OperationLogModel.Result_Processing);
            // int.Parse matches the check in DoCanLoadData, which enables the command only when
            // both strings parse; the callback runs once the open request has finished.
            var task = HDFS.GetInstance().OpenHDFSFile(this.Model.QueryPath, int.Parse(this.Offset), int.Parse(Length), (t) =>
              {
                  try
                  {
                      if (t.Status == TaskStatus.RanToCompletion)
                      {
                          
                         
                          var stream = new MemoryStream();
                          // The copy runs asynchronously, and its continuation uses
                          // Dispatcher.Invoke so that _originalData, Content and the log entry are
                          // changed on the UI thread.
                          t.Result.Content.CopyToAsync(stream).ContinueWith((c) =>
                          {
                              App.Current.Dispatcher.Invoke(() =>
                              {
                                  // A failed or cancelled read shows no content.
                                  if (c.Status != TaskStatus.RanToCompletion)
                                  {
                                      log.ChangeStatus(LogStatus.Failed, c.Status.ToString());
                                      return;
                                  }
                                  // The bytes are replaced only after a successful copy, so a
                                  // failed reload leaves the previous bytes for later encoding
                                  // switches.
                                  _originalData = stream.ToArray();
                                  if (_selectedEncoding == "HEX")
                                  {
                                      this.Content = BitConverter.ToString(_originalData);
                                  }
                                  else
                                  {
                                      this.Content = EncodingUtility.ConvertEncoding(_selectedEncoding).GetString(_originalData);
                                  }

                                  log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);

                              });
                              
                          });
                       
                      }
                      else
                      {
                          // The message is the task status followed by the inner exception's
                          // message, else the exception's own message, else "null", for example
                          // "Faulted:" plus the inner message.
                          log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString() + ":" + ((t.Exception != null && t.Exception.InnerException != null) ?
                          t.Exception.InnerException.Message :
                          (
                          (t.Exception) != null ? t.Exception.Message : "null"
                          )));
                      }
                  }
                  catch(Exception ex)
                  {
                      // Errors thrown inside the callback, such as reading t.Result, are logged as
                      // failures through the variant that goes via the dispatcher.
                      log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
                  }
                  
              });
            // A null task means the request was never started, so the log entry is marked failed
            // at once.
            if (task == null)
            {
                log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
                return;
            }
        }
        private bool DoCanLoadData()
        {
            int offset=0, length=0;
            // "0" and "1000" enable the command; a negative offset, a zero length or text that
            // does not parse disables it.
            if(int.TryParse(this.Offset,out offset)&&int.TryParse(this.Length,out length))
            {
                return offset >= 0 && length > 0;
            }
            return false;
        }
    }
}
