/*
 * Main-window view model for an HDFS browser: it connects to Apache Hadoop or Azure HDInsight
 * through the shared HDFS singleton, shows the remote tree as HDFSNodeModel nodes, and runs file
 * and directory operations from toolbar commands. Each command pairs a Do method with a DoCan
 * guard, and the guards read connection state and the selected node. Each remote call takes a
 * callback and is logged as an OperationLogModel: it starts as Loading and becomes Success or
 * Failed when the callback runs. The callbacks touch the tree and the log only through the WPF
 * dispatcher, because the code treats them as running off the UI thread. SourceType, set on
 * connect, decides how listings are requested and parsed.
 */
using HDFSViewer.Component;
using HDFSViewer.Enum;
using HDFSViewer.Model;
using HDFSViewer.Utility;
using HDFSViewer.View;
using Microsoft.Hadoop.WebHDFS;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using System.Configuration;

namespace HDFSViewer.ViewModel
{
	/// <summary>
	/// Holds the tree, the log, the selection and the open document tabs of one MainWindow, whose
	/// named controls ldpMain and lbLog it uses directly.
	/// </summary>
	public class MainWindowVM : Component.NotifyObject
	{
		#region Property
		/// <summary>
		/// Commands bound by the view; the constructor wires each to a Do action and a DoCan guard,
		/// and the two Raise methods re-evaluate the guards.
		/// </summary>
		public DelegateCommand ConnectHadoop { get; set; }
		public DelegateCommand ConnectHDInsight { get; set; }
		public DelegateCommand Disconnect { get; set; }
		public DelegateCommand RefreshDirectory { get; set; }
		public DelegateCommand ClearLog { get; set; }
		public DelegateCommand ExpandAll { get; set; }
		public DelegateCommand CollapseAll { get; set; }
		public DelegateCommand AddDirectory { get; set; }
		public DelegateCommand Delete { get; set; }
		public DelegateCommand ViewFile { get; set; }
		public DelegateCommand UploadFile { get; set; }
		public DelegateCommand DownloadFile { get; set; }
		public DelegateCommand AddFile { get; set; }
		public DelegateCommand AppendFile { get; set; }
		#endregion

		#region UI Command Implementation
		/// <summary>
		/// Shows the Hadoop connection dialog; on OK it initialises the HDFS singleton, adds a
		/// single root node "/" and starts listing it.
		/// </summary>
		private void DoConnectHadoop()
		{
			ConnectHadoopWindow window = new ConnectHadoopWindow();
			if (window.ShowDialog() == true)
			{
				ConnectHadoopWindowVM VM = (window.DataContext as ConnectHadoopWindowVM);
				try
				{
					// SourceType is set before listing because GetDirectoryAndFile branches on it
					// both when building the path and when parsing results.
					SourceType = SourceType.ApacheHadoop;
					HDFS.GetInstance().InitiateHDFS("http://" + VM.ConnectionString, VM.UserName);
					HDFSNodeModel node = new HDFSNodeModel(NodeType.Root, "/", "/", null);
					TreeViewDataContext.Add(node);
					GetDirectoryAndFile(node);
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK);
				}
				finally
				{
					// Runs even on failure so the connect, disconnect, expand and collapse buttons
					// follow whatever Initiated state InitiateHDFS left behind.
					RaiseToolBarCanExecuteChanged();
				}
			} 
		}
		/// <summary>
		/// Connecting is only offered while no session is initiated, which keeps
		/// TreeViewDataContext to at most one root.
		/// </summary>
		private bool DoCanConnectHadoop()
		{
			return !HDFS.GetInstance().Initiated;
		}
		/// <summary>
		/// Same flow as DoConnectHadoop, but the singleton is initialised with account, key and
		/// container details instead of a URL.
		/// </summary>
		private void DoConnectHDInsight()
		{
			ConnectHDInsightWindow window = new ConnectHDInsightWindow();
			if (window.ShowDialog() == true)
			{
				ConnectHDInsightWindowVM VM = (window.DataContext as ConnectHDInsightWindowVM);
				try
				{
					SourceType = SourceType.AzureHDInsight;
					HDFS.GetInstance().InitiateHDFS(VM.UserName, VM.Account, VM.Key, VM.ContainerName, VM.AutoCreateContainer);
					HDFSNodeModel node = new HDFSNodeModel(NodeType.Root, "/", "/", null);
					TreeViewDataContext.Add(node);
					GetDirectoryAndFile(node);
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK);
				}
				finally
				{
					RaiseToolBarCanExecuteChanged();
				}
			} 
		}
		private bool DoCanConnectHDInsight()
		{
			return !HDFS.GetInstance().Initiated;
		}
		/// <summary>
		/// Resets the HDFS singleton and drops the whole tree; the toolbar guards are refreshed
		/// afterwards so the connect commands re-enable.
		/// </summary>
		private void DoDisconnect()
		{
			try 
			{
				HDFS.GetInstance().Clear();
				TreeViewDataContext.Clear();
			} 
			catch (Exception exc) 
			{
				MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK);
			} 
			finally 
			{
				RaiseToolBarCanExecuteChanged();
			} 
		}
		private bool DoCanDisconnect() 
		{
			return HDFS.GetInstance().Initiated;
		}
		/// <summary>
		/// Relists the selected node; its children are cleared first so the tree is empty while the
		/// listing is in flight.
		/// </summary>
		private void DoRefreshDirectory()
		{
			HDFSNodeModel model = SelectedHDFSNodeModel;
            model.Childs.Clear();
            GetDirectoryAndFile(model);
		}
        /// <summary>
        /// Files cannot be refreshed; only the root or a directory, and only while connected.
        /// </summary>
        private bool DoCanRefreshDirectory()
        {
            return HDFS.GetInstance().Initiated && SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type != NodeType.File;
        }
		/// <summary>
		/// Opens, or brings forward, a document tab for the selected file.
		/// </summary>
		private void DoViewFile()
		{
			NewFileDetailWindow(SelectedHDFSNodeModel);
		}
		private bool DoCanViewFile()
		{
			return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type == NodeType.File;
		}
		/// <summary>
		/// Expand and collapse act on the first root only; the connect guards keep the tree to a
		/// single root.
		/// </summary>
		private void DoExpandAll()
		{
			TreeViewDataContext[0].ExpandAll();
		}
		private bool DoCanExpandAll()
		{
			return HDFS.GetInstance().Initiated;
		}
		private void DoCollapseAll()
		{
			TreeViewDataContext[0].CollapseAll();
		}
		private bool DoCanCollapseAll()
		{
			return HDFS.GetInstance().Initiated;
		}
		/// <summary>
		/// Asks for a directory name under the selected node and creates it remotely; the new child
		/// node is added on success without relisting.
		/// </summary>
		private void DoAddDirectory()
		{
			AddDirectoryWindow window = new AddDirectoryWindow(SelectedHDFSNodeModel.QueryPath);
			if (window.ShowDialog() == true)
			{
				HDFSNodeModel model = SelectedHDFSNodeModel;
				AddDirectoryWindowVM vm = (window.DataContext as AddDirectoryWindowVM);
                // The remote path is the parent's JoinPath plus the name, e.g. JoinPath "/data"
                // and name "logs" give "/data/logs".
                string remotepath = model.JoinPath + "/" + vm.DirectoryName;
				OperationLogModel log = AddLog(LogType.CreateDirectory, LogStatus.Loading, "remote path = " + remotepath, OperationLogModel.Result_Processing);
				// A null return from the HDFS call means the request never started, so the log is
				// failed at once on the calling thread; otherwise the callback decides the
				// outcome.
				if (HDFS.GetInstance().CreateHDFSDirectory(remotepath, delegate(Task<bool> t)
					{
						try
						{
							if (t.Status == TaskStatus.RanToCompletion)
							{
								// Both the tree change and the log change happen in one dispatcher
								// call, so bound views never see the node without its success
								// status.
								Application.Current.Dispatcher.Invoke(delegate()
									{
										model.Childs.Add(new HDFSNodeModel(NodeType.Directory, vm.DirectoryName, remotepath, model));
										log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);
									});
							}
							else
							{
								// Failure text is the task status plus the most specific message
								// available, inner exception first, e.g. "Faulted:<inner
								// message>", or "Faulted:null" when there is no exception.
								log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status + ":" + (t.Exception != null && t.Exception.InnerException != null ? t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
							}
						}
					    catch (Exception ex)
					    {
 					        log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
					    }
					}) == null)
				{
					log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
				}
			}
		}
		private bool DoCanAddDirectory()
		{
            return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type != NodeType.File;
		}
		private void DoClearLog()
		{
			LogContext.Clear();
		}
		private bool DoCanClearLog()
		{
			return true;
		}
		/// <summary>
		/// Deletes the selected node's remote path after a Yes/No prompt, then detaches the node
		/// from its parent's children on success.
		/// </summary>
		private void DoDelete()
		{
			HDFSNodeModel model = SelectedHDFSNodeModel;
			if(MessageBox.Show("sure delete directory : " + model.QueryPath+" ?","Query", MessageBoxButton.YesNo)==MessageBoxResult.Yes )
			{
				OperationLogModel log = AddLog(LogType.DeleteDirectory, LogStatus.Loading, model.QueryPath, OperationLogModel.Result_Processing);
				if(HDFS.GetInstance().DeleteHDFSDirectory(model.QueryPath,delegate(Task<bool> t)
                {
					try
					{
						if(t.Status == TaskStatus.RanToCompletion)
						{
							 Application.Current.Dispatcher.Invoke(delegate()
							{											
								// The node is removed from its parent's children.
								model.Parent.Childs.Remove(model);
								log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);
							});
						}
						else
						{
							log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status + ":" + (t.Exception != null && t.Exception.InnerException != null
?t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
						}
					}
					catch (Exception ex)
					{
						log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
					}
				})==null)
				{
					log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
				}
			}
		}
		/// <summary>
		/// Deleting needs a non-blank JoinPath; files and directories both qualify.
		/// </summary>
		private bool DoCanDelete()
		{
			return SelectedHDFSNodeModel != null && !string.IsNullOrWhiteSpace(SelectedHDFSNodeModel.JoinPath);
		}
		/// <summary>
		/// Uploads a local file into the selected directory under the file's own name and relists
		/// the directory on success.
		/// </summary>
		private void DoUploadFile()
		{
			OpenFileDialog ofd = new OpenFileDialog(); 
			if (ofd.ShowDialog() == true)
			{
				HDFSNodeModel model = SelectedHDFSNodeModel;
				// SafeFileName is the file name without its folder, so "C:\tmp\a.txt" uploaded
				// into JoinPath "/in" goes to "/in/a.txt".
				string hdfspath = model.JoinPath +"/"+ofd.SafeFileName;
				FileInfo info = new FileInfo(ofd.FileName);
				// The local size is read up front only for the log text.
				OperationLogModel log = AddLog(LogType.UploadFile, LogStatus.Loading, "remote path = " + hdfspath + " local path = " + ofd.FileName + " size = " + info.Length, OperationLogModel.Result_Processing);
				if(HDFS.GetInstance().UploadHDFSFile(hdfspath, ofd.FileName, delegate(Task<string> t)
				{
				    try
				    {
				        if(t.Status == TaskStatus.RanToCompletion)
				        {
				            Application.Current.Dispatcher.Invoke(delegate()
				            {											
				                // Children are cleared on the UI thread first; the relist below
				                // adds its own log entry and fills the node when the listing
				                // returns.
				                model.Childs.Clear();
				                log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);
				            });
				            GetDirectoryAndFile(model);
				        }
				        else
				        {
				            log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString() + ":" + (t.Exception != null && t.Exception.InnerException != null
				                ? t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
				        }
				    }
					catch (Exception ex)
					{
						log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
					}
				})==null)
				{
					log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
				}
			}			
		}
		private bool DoCanUploadFile()
		{
            return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type != NodeType.File;
		}
		/// <summary>
		/// Downloads the selected file in two steps: a status query to learn its length, then a
		/// segmented download into the chosen local file.
		/// </summary>
		private void DoDownloadFile()
		{
			SaveFileDialog sfd = new SaveFileDialog();
			if (sfd.ShowDialog() == true)
			{
				HDFSNodeModel model = SelectedHDFSNodeModel;
				// This log covers only the status query; the download gets its own log entry,
				// created once the length is known.
				OperationLogModel flog = AddLog(LogType.QueryFileStatus, LogStatus.Loading, "remote path = " + model.QueryPath, OperationLogModel.Result_Processing);
				if(HDFS.GetInstance().GetHDFSFileStatus(model.QueryPath, delegate(Task<DirectoryEntry> t) {		
				    try 
				    { 
				        if(t.Status == TaskStatus.RanToCompletion)
				        {
				            Application.Current.Dispatcher.Invoke(delegate()
				            {
				                flog.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);								
				            });		
				            
				            // Created from the callback thread; AddLog marshals onto the
				            // dispatcher itself, so no extra Invoke is needed here.
				            OperationLogModel log = AddLog(LogType.DownloadFile, LogStatus.Loading, "remote path = " + model.QueryPath + " local path = " + sfd.FileName, OperationLogModel.Result_Processing);		
				            // File.Create overwrites any existing file at the chosen local path, and
				            // the download runs in segments of DownloadSegmentSize starting at offset 0.
				            HDFS.GetInstance().DownloadHDFSFile(model.QueryPath, File.Create(sfd.FileName), 0, DownloadSegmentSize,t.Result.Length, log);
				        }
				        else
				        {
				            // Unlike the other callbacks, a failed status query logs only the task
				            // status, without the exception message.
				            flog.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString());
				        }
				    } 
					catch (Exception ex) 
					{ 
						flog.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message); 
					}
				})==null)
				{
					flog.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
				}
			}
		}
		private bool DoCanDownloadFile()
		{
			return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type == NodeType.File;
		}
		/// <summary>
		/// Builds a new remote file in the selected directory from text typed in AddFileWindow,
		/// encoded either as hex or with a named text encoding.
		/// </summary>
		private void DoAddFile()
		{
			HDFSNodeModel node = SelectedHDFSNodeModel;
			// Null name and false open the dialog for a new file; DoAppendFile passes an existing
			// name and true.
			AddFileWindow window = new AddFileWindow(node.QueryPath, null, false);
			if (window.ShowDialog() == true)
			{
                AddFileWindowVM vm = window.DataContext as AddFileWindowVM;
				// The path comes from the dialog's DirectoryPath and Name, not from the node, so
				// the dialog's values decide where the file goes.
				string hdfsPath = vm.DirectoryPath + "/" + vm.Name;
				OperationLogModel log = AddLog(LogType.AddFile, LogStatus.Loading, "remote path = " + hdfsPath, OperationLogModel.Result_Processing);
				MemoryStream stream = null;
				// "HEX" content is parsed by ByteUtility; any other value is passed to
				// EncodingUtility.ConvertEncoding as an encoding name.
				if(vm.SelectedEncoding == "HEX")
					stream  = ByteUtility.GetBytesFromHexString(vm.Content);
				else
				{
					stream = new MemoryStream(EncodingUtility.ConvertEncoding(vm.SelectedEncoding).GetBytes(vm.Content));
				}
				// A null stream is logged as "illegal content" and no remote call is made.
				if(stream != null)
				{
					// Rewinds the stream so the file holds the content from its first byte.
					stream.Position = 0;
					if (HDFS.GetInstance().AddHDFSFile(hdfsPath,stream, delegate(Task<string> t)
                    {
				        try
				        {
				            if(t.Status == TaskStatus.RanToCompletion)
				            {
				                Application.Current.Dispatcher.Invoke(delegate()
				                {											
				                    node.Childs.Clear();
				                    log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);
				                });
				                // Relisting here, rather than adding a node, picks up the new file
				                // with whatever name the server reports.
				                GetDirectoryAndFile(node);
				            }
				            else
				            {
				                log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString() + ":" + (t.Exception != null && t.Exception.InnerException != null
				                    ? t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
				            }
				        }
						catch (Exception ex)
						{
							log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
						}
					})==null)
					{
						log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
					}
				}
				else
				{
					log.ChangeStatus(LogStatus.Failed, "illegal content");
				}
			}
		}
		private bool DoCanAddFile()
		{
            return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type != NodeType.File;
		}
        /// <summary>
        /// Appends typed content to the selected file, reusing the AddFile dialog with the parent
        /// directory and the file's name filled in.
        /// </summary>
        private void DoAppendFile()
        {
            HDFSNodeModel node = SelectedHDFSNodeModel;
            // Needs the file's Parent; the dialog gets the parent's QueryPath as its directory.
            AddFileWindow window = new AddFileWindow(node.Parent.QueryPath,node.Name,true);
            if (window.ShowDialog() == true)
            {
                AddFileWindowVM vm = window.DataContext as AddFileWindowVM;
                string hdfsPath = vm.DirectoryPath + "/" + vm.Name;
                OperationLogModel log = AddLog(LogType.AppendFile, LogStatus.Loading, "remote path = " + hdfsPath, OperationLogModel.Result_Processing);
                MemoryStream stream = null;
                if (vm.SelectedEncoding == "HEX")
                    stream = ByteUtility.GetBytesFromHexString(vm.Content);
                else
                {
                    stream = new MemoryStream(EncodingUtility.ConvertEncoding(vm.SelectedEncoding).GetBytes(vm.Content));
                }
                if (stream != null)
                {
                    // As in DoAddFile, the stream is rewound so the append starts from its first
                    // byte.
                    stream.Position = 0;
                    if (HDFS.GetInstance().AppendHDFSFile(hdfsPath, stream, delegate(Task<string> t)
                        {
                            try
                            {
                                if (t.Status == TaskStatus.RanToCompletion)
                                {
                                    // The tree is left unchanged on success because the file node
                                    // already exists; only the log is updated.
                                    log.ChangeStatusWithDispatcherInvoke(LogStatus.Success, OperationLogModel.Result_OK);
                                }
                                else
                                {
                                    log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString() + ":" + (t.Exception != null && t.Exception.InnerException != null
                                        ? t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
                                }
                            }
                            catch (Exception ex)
                            {
                                log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
                            }
                        }) == null)
                    {
                        log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
                    }
                }
                else
                {
                    log.ChangeStatus(LogStatus.Failed, "illegal content");
                }
            }
        }
	    private bool DoCanAppendFile()
        {
            return SelectedHDFSNodeModel != null && SelectedHDFSNodeModel.Type == NodeType.File;
        }
		#endregion

		#region UI Command Common function
        /// <summary>
        /// Lists one node's remote directory and replaces its children with directories first, then
        /// files, all on the UI thread.
        /// </summary>
        private void GetDirectoryAndFile(HDFSNodeModel model)
        {
            // Every listing adds its own QueryDirectory log entry, including those triggered by
            // selection, refresh, upload and add-file.
            OperationLogModel log = AddLog(LogType.QueryDirectory, LogStatus.Loading, "path = " + model.QueryPath, OperationLogModel.Result_Processing);
            {
                string path = null;
                switch (SourceType)
                {
                    case SourceType.ApacheHadoop: path = model.QueryPath;
						break;
                    // HDInsight requests get a trailing slash, e.g. "/data" becomes "/data/"; a
                    // path already ending in "/", such as the root, is left as is.
                    case SourceType.AzureHDInsight: path = model.QueryPath.EndsWith("/") ? model.QueryPath : model.QueryPath + "/";
                        break;
                    default: break;
                }
                if (HDFS.GetInstance().GetHDFSDirectoryStatus(path, delegate(Task<DirectoryListing> t)
                {
                    try
                    {
                        if (t.Status == TaskStatus.RanToCompletion)
                        {
                            Application.Current.Dispatcher.Invoke(delegate()
                            {											
                                // IsLoaded is set only here, on a completed listing, so the
                                // selection setter will not list this node again.
                                model.IsLoaded = true;
                                // A listing started again before this one ended replaces, not
                                // repeats, the children.
                                model.Childs.Clear();
                    
                                // The source is read again inside the dispatcher call, so the
                                // parse follows the SourceType current when the result arrives.
                                switch (SourceType)
                                {
                                    case SourceType.ApacheHadoop:
                                        foreach (DirectoryEntry d in t.Result.Directories)
                                        {
                                            HDFSNodeModel node = new HDFSNodeModel(NodeType.Directory, d.PathSuffix, model.JoinPath + "/" + d.PathSuffix, model);
                                            model.Childs.Add(node);
                                        }

                                        foreach (DirectoryEntry f in t.Result.Files)
                                        {
                                            HDFSNodeModel node = new HDFSNodeModel(NodeType.File, f.PathSuffix, model.JoinPath + "/" + f.PathSuffix, model);
                                            model.Childs.Add(node);
                                        }
                                        break;
                                    case SourceType.AzureHDInsight: 
										foreach (DirectoryEntry d in t.Result.Directories)
										{
											// HDInsight suffixes may carry a path; only the text
											// after the last "/" is kept, e.g. "data/logs" becomes
											// "logs", and the child path is rebuilt from JoinPath.
											if (d.PathSuffix.Contains('/'))
											{
												string name = d.PathSuffix.Substring(d.PathSuffix.LastIndexOf("/")+1);
												HDFSNodeModel node = new HDFSNodeModel(NodeType.Directory, name, model.JoinPath +"/"+ name, model);
												model.Childs.Add(node);
											}
											else
											{
												HDFSNodeModel node = new HDFSNodeModel(NodeType.Directory, d.PathSuffix, model.JoinPath + "/" + d.PathSuffix, model);
												model.Childs.Add(node);
											}
										}

										foreach (DirectoryEntry f in t.Result.Files)
										{
											if (f.PathSuffix.Contains('/'))
											{
												string name = f.PathSuffix.Substring(f.PathSuffix.LastIndexOf("/") + 1);
												HDFSNodeModel node = new HDFSNodeModel(NodeType.File, name, model.JoinPath + "/" + name, model);
												model.Childs.Add(node);
											}
											else
											{
												HDFSNodeModel node = new HDFSNodeModel(NodeType.File, f.PathSuffix, model.JoinPath + "/" + f.PathSuffix, model);
												model.Childs.Add(node);
											}
										}
                                        break;
                                    default: break;
                                }
                    
                                log.ChangeStatus(LogStatus.Success, OperationLogModel.Result_OK);								
                            });	
                        }
                        else
                        {
                            log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, t.Status.ToString() + ":" + (t.Exception != null && t.Exception.InnerException != null
                                ? t.Exception.InnerException.Message : (t.Exception != null ? t.Exception.Message : "null")));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.ChangeStatusWithDispatcherInvoke(LogStatus.Failed, ex.Message);
                    }
                }) == null)
                {
                    // As with the other operations, a null return means the listing request was
                    // not started.
                    log.ChangeStatus(LogStatus.Failed, OperationLogModel.Result_Failed);
                }
            }
        }
		#endregion

		#region Public Property
		/// <summary>
		/// The window whose named controls (ldpMain, lbLog) the view model reads and drives
		/// directly.
		/// </summary>
		private MainWindow _view = null;
		/// <summary>
		/// Holds at most one root node while connected and is empty after disconnect.
		/// </summary>
		public ObservableCollection<HDFSNodeModel> TreeViewDataContext { get; set; }
        /// <summary>
        /// These lock objects are registered with WPF in the constructor so bindings can follow
        /// collections changed from other threads.
        /// </summary>
        private object _treeViewDataContextLock = new object();
        public ObservableCollection<OperationLogModel> LogContext { get; set; }
        private object _logContextLock = new object();
        private object _documentLock = new object();
		private HDFSNodeModel _selectedHDFSNodeModel = null;		
		/// <summary>
		/// Setting the selection also re-evaluates every selection-dependent command guard.
		/// </summary>
		public HDFSNodeModel SelectedHDFSNodeModel 
		{
			get
			{
				return _selectedHDFSNodeModel;
			}
			set
			{
				_selectedHDFSNodeModel = value;
                RaisePropertyChanged("SelectedHDFSNodeModel");		
                RaiseDirectoryFunctionCanExecuteChanged();
				// Selecting an unloaded directory triggers its listing; IsLoaded is set only
				// after a successful listing, so a failed load is retried on the next selection.
				if(_selectedHDFSNodeModel != null && _selectedHDFSNodeModel.Type == NodeType.Directory && !_selectedHDFSNodeModel.IsLoaded)
					GetDirectoryAndFile(_selectedHDFSNodeModel);
			}
		}
		private OperationLogModel _selectedLog = null;	
		public OperationLogModel SelectedLog 
		{
			get
			{
				return _selectedLog;
			}
			set
			{
				_selectedLog = value;
                RaisePropertyChanged("SelectedLog");		
			}
		}
		/// <summary>
		/// Not read by any code in this class.
		/// </summary>
		public string SelectedEncoding { get; set; }
        /// <summary>
        /// Bytes per download request; set in the constructor from configuration.
        /// </summary>
        public int DownloadSegmentSize { get; set; }
        /// <summary>
        /// Set by the connect commands and read by GetDirectoryAndFile to choose how paths are
        /// built and parsed.
        /// </summary>
        public SourceType SourceType { get; set; }
		#endregion
		#region Public function
        /// <summary>
        /// Creates empty tree and log collections, wires each command to its Do and DoCan pair,
        /// registers collection locks and reads the segment size.
        /// </summary>
        public MainWindowVM(MainWindow view)
        {
            _view = view;

            TreeViewDataContext = new ObservableCollection<HDFSNodeModel>();
            LogContext = new ObservableCollection<OperationLogModel>();

            ConnectHadoop = new DelegateCommand(DoConnectHadoop, DoCanConnectHadoop);
            ConnectHDInsight = new DelegateCommand(DoConnectHDInsight, DoCanConnectHDInsight);
            RefreshDirectory = new DelegateCommand(DoRefreshDirectory, DoCanRefreshDirectory);
            Disconnect = new DelegateCommand(DoDisconnect, DoCanDisconnect);
            ClearLog = new DelegateCommand(DoClearLog, DoCanClearLog);
            Delete = new DelegateCommand(DoDelete, DoCanDelete);
			ExpandAll = new DelegateCommand(DoExpandAll, DoCanExpandAll);
            CollapseAll = new DelegateCommand(DoCollapseAll, DoCanCollapseAll);
            AddDirectory = new DelegateCommand(DoAddDirectory, DoCanAddDirectory);
            ViewFile = new DelegateCommand(DoViewFile, DoCanViewFile);
            UploadFile = new DelegateCommand(DoUploadFile, DoCanUploadFile);
            DownloadFile = new DelegateCommand(DoDownloadFile, DoCanDownloadFile);
            AddFile = new DelegateCommand(DoAddFile, DoCanAddFile);
            AppendFile = new DelegateCommand(DoAppendFile, DoCanAppendFile);
			// Registering the locks lets WPF bindings read these collections, and the dock pane's
			// children, while they change.
			BindingOperations.EnableCollectionSynchronization(TreeViewDataContext, _treeViewDataContextLock);
			BindingOperations.EnableCollectionSynchronization(LogContext, _logContextLock);
			BindingOperations.EnableCollectionSynchronization(_view.ldpMain.Children, _documentLock);

            // Defaults to 1048576 bytes; a missing or unparsable setting throws in int.Parse and
            // the empty catch keeps this default.
            DownloadSegmentSize = 1048576;//1MB
            try
            {
                DownloadSegmentSize = int.Parse(ConfigurationManager.AppSettings["DownloadSegmentSize"]);
                // Values of 1024 or less fall back to the default, e.g. "512" becomes 1048576,
                // while "4096" is kept.
                if (DownloadSegmentSize <= 1024)
                    DownloadSegmentSize = 1048576;
            }
            catch { }
        }
        /// <summary>
        /// Re-evaluates the commands that depend only on whether a session is initiated; called
        /// after connect and disconnect.
        /// </summary>
        public void RaiseToolBarCanExecuteChanged()
        {
            ConnectHadoop.RaiseCanExecuteChanged();
            ConnectHDInsight.RaiseCanExecuteChanged();
            Disconnect.RaiseCanExecuteChanged();
			ExpandAll.RaiseCanExecuteChanged();
            CollapseAll.RaiseCanExecuteChanged();
        }
		/// <summary>
		/// Re-evaluates the commands that depend on the selected node; the SelectedHDFSNodeModel
		/// setter calls it on every change.
		/// </summary>
		public void RaiseDirectoryFunctionCanExecuteChanged()
		{
			ViewFile.RaiseCanExecuteChanged();
			AddDirectory.RaiseCanExecuteChanged();
			AddFile.RaiseCanExecuteChanged();
			UploadFile.RaiseCanExecuteChanged();
			DownloadFile.RaiseCanExecuteChanged();
			Delete.RaiseCanExecuteChanged();
            AppendFile.RaiseCanExecuteChanged();
            RefreshDirectory.RaiseCanExecuteChanged();
		}
        /// <summary>
        /// Callable from any thread: adding, selecting and scrolling to the entry are marshalled
        /// onto the UI dispatcher and wait for it to finish.
        /// </summary>
        public void AddLog(OperationLogModel log)
        {
            Application.Current.Dispatcher.Invoke(delegate()
            {	
				LogContext.Add(log);
				SelectedLog = log;
				_view.lbLog.ScrollIntoView(log);
            });	
        }
        /// <summary>
        /// Builds an entry with its initial status and result, appends it to the log, and returns
        /// it so the caller's callback can later change its status.
        /// </summary>
        public OperationLogModel AddLog(LogType type, LogStatus status, string info, string result)
        {
            OperationLogModel log = new OperationLogModel(type.ToString(), info);
            log.ChangeStatus(status,result);
            AddLog(log);
            return log;
        }
		/// <summary>
		/// Keeps one tab per remote file, keyed by QueryPath: an existing tab is selected,
		/// otherwise a new one is inserted first and selected.
		/// </summary>
		public void NewFileDetailWindow(HDFSNodeModel model)
		{
			// SingleOrDefault throws if two tabs share an id; reusing tabs by ContentId is what
			// keeps each path to one tab.
			LayoutContent contentExist = _view.ldpMain.Children.SingleOrDefault(lc => lc.ContentId == model.QueryPath);

			if (contentExist == null)
			{
				LayoutDocument doc = new LayoutDocument();
				doc.ContentId = model.QueryPath;
				doc.Title = model.Name;
				doc.Content = new FileDetailControl(this,model);

				_view.ldpMain.InsertChildAt(0, doc);
				doc.IsSelected = true;
			}
			else
			{
				contentExist.IsSelected = true;
			}
		}
		#endregion
	}
}
