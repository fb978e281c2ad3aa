/*
 * Wraps one WebHDFS client behind a single shared instance from GetInstance, so all callers share
 * one connection. One of the two InitiateHDFS overloads must run first. Until then, or after
 * Clear, every Task-returning operation returns null and DownloadHDFSFile does nothing. Each
 * operation forwards to the client and attaches the caller's callback with ContinueWith, which
 * receives the finished task whether it succeeded, faulted or was cancelled. DownloadHDFSFile
 * instead drives itself chunk by chunk and reports progress through an OperationLogModel.
 */
using HDFSViewer.Model;
using Microsoft.Hadoop.WebHDFS;
using Microsoft.Hadoop.WebHDFS.Adapters;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace HDFSViewer.Component
{
    public class HDFS
    {
        /// <summary>
        /// Created lazily by GetInstance and never replaced; connecting again only swaps _hdfs
        /// inside it.
        /// </summary>
        private static HDFS _instance = null;

        /// <summary>
        /// The connection; null means not connected, and every operation checks it before calling
        /// out.
        /// </summary>
        private WebHDFSClient _hdfs = null;

        /// <summary>
        ///     构造器
        /// </summary>
        private HDFS()
        {
        }

        /// <summary>
        ///     获取单例对象
        /// </summary>
        /// <returns></returns>
        public static HDFS GetInstance()
        {
            if (_instance == null)
                _instance = new HDFS();

            return _instance;
        }

        /// <summary>
        ///     是否完成初始化
        /// </summary>
        public bool Initiated
        {
            get
            {
                return _hdfs != null;
            }
        }

        public void InitiateHDFS(string uri, string userName)
        {
            // Talks to a WebHDFS endpoint directly. A malformed uri makes new Uri throw before the
            // assignment, so any previous client stays in place.
            _hdfs = new WebHDFSClient(new Uri(uri), userName);
        }

        public void InitiateHDFS(string userName, string account, string key, string containerName, bool autoCreateContainer)
        {
            // Builds the client over BlobStorageAdapter from an account, key and container instead
            // of an address, replacing any earlier client.
            _hdfs = new WebHDFSClient(userName, new BlobStorageAdapter(account, key, containerName, autoCreateContainer));
        }

        public void Clear()
        {
            // Only drops the reference: Initiated turns false and operations return null until
            // InitiateHDFS runs again.
            _hdfs = null;
        }

        /// <summary>
        ///     获取HDFS文件夹信息 - 异步
        /// </summary>
        /// <param name="remotePath">HDFS上文件夹的路径</param>
        /// <param name="continueTask">异步操作</param>
        public Task GetHDFSDirectoryStatus(string remotePath, Action<Task<DirectoryListing>> continueTask)
        {
            // The callback must check the task's Status before reading Result, since Result
            // rethrows a fault as an AggregateException.
            if (_hdfs != null)
                return _hdfs.GetDirectoryStatus(remotePath).ContinueWith(continueTask);
            return null;
        }

        public Task CreateHDFSDirectory(string remotePath, Action<Task<bool>> continueTask)
        {
            if (_hdfs != null)
                return _hdfs.CreateDirectory(remotePath).ContinueWith(continueTask);
            return null;
        }

        public Task DeleteHDFSDirectory(string remotePath, Action<Task<bool>> continueTask)
        {
            if (_hdfs != null)
                return _hdfs.DeleteDirectory(remotePath, true).ContinueWith(continueTask);
            return null;
        }

        /// <summary>
        ///     创建HDFS文件
        /// </summary>
        /// <param name="remotePath">HDFS上文件的路径</param>
        /// <param name="localPath">本地文件的路径</param>
        /// <param name="continueTask">回调函数</param>
        public Task UploadHDFSFile(string remotePath, string localPath, Action<Task<string>> continueTask)
        {
            if (_hdfs != null)
            {
                // The client takes the local path first and the remote path second, the reverse of
                // this method's parameters.
                return _hdfs.CreateFile(localPath, remotePath).ContinueWith(continueTask);
            }
            return null;
        }

        /// <summary>
        ///     创建HDFS文件
        /// </summary>
        /// <param name="remotePath">HDFS上文件的路径</param>
        /// <param name="data">文件的内容</param>
        /// <param name="continueTask">回调函数</param>
        public Task AddHDFSFile(string remotePath, Stream data, Action<Task<string>> continueTask)
        {
            if (_hdfs != null)
            {
                return _hdfs.CreateFile(data, remotePath).ContinueWith(continueTask);
            }
            return null;
        }

        public Task OpenHDFSFile(string remotePath, int offset, int length, Action<Task<HttpResponseMessage>> continueTask)
        {
            if (_hdfs != null)
            {
                // offset and length are byte positions. The HttpResponseMessage in the result is
                // left for the callback to dispose, as DownloadHDFSFile does.
                return _hdfs.OpenFile(remotePath, offset, length).ContinueWith(continueTask);
            }
            return null;
        }

        /// <summary>
        /// Reads chunk number offset, of length bytes, and starts the next chunk only after this
        /// one has been copied. Chunks are therefore written to fileStream strictly in order, and
        /// the stream is closed after the last one, or after one that fails, which fails the log.
        /// </summary>
        public void DownloadHDFSFile(string remotePath, Stream fileStream, int offset, int length, long total, OperationLogModel log)
        {
            if (_hdfs != null)
            {
                // Example: total 250 and length 100. Offsets 0 and 1 are full chunks. Offset 2
                // gives 300 >= 250, so it is last and reads 250 - 200 = 50 bytes. When total is an
                // exact multiple of length, the chunk that reaches total is the last one; an empty
                // file makes one request of 0 bytes.
                bool islast = (long)(offset + 1) * length >= total;
                // The long casts keep offset * length from overflowing int for files beyond 2 GB.
                // len always fits an int, since the last chunk's remainder is at most length.
                int len = islast ? (int)(total - (long)offset * length) : length;
                // Only registers continuations and returns, so the first caller gets control back
                // before any byte is written.
                _hdfs.OpenFile(remotePath, (long)offset * length, len).ContinueWith(
                    (m) =>
                        {
                            // A faulted or cancelled request closes the stream and logs the status
                            // name, such as Faulted, as the result; no later chunk is requested.
                            if (m.Status == TaskStatus.RanToCompletion)
                                m.Result.Content.CopyToAsync(fileStream).ContinueWith(
                                    (cta) =>
                                        {
                                            // Disposed before the next request starts, so only one
                                            // chunk's response is held at a time.
                                            m.Result.Dispose();
                                            if (cta.Status == TaskStatus.RanToCompletion)
                                            {
                                                double progress = 0;
                                                if (islast)
                                                {
                                                    progress = 1;
                                                    log.ChangeStatusWithDispatcherInvoke(Enum.LogStatus.Success, OperationLogModel.Result_OK);
                                                    fileStream.Flush();
                                                    fileStream.Close();
                                                }
                                                else
                                                {
                                                    // Share done after this chunk: offset 0 with length
                                                    // 100 of total 250 gives 0.4, shown as 40.00%.
                                                    progress = (double)((long)(offset + 1) * length) / total;
                                                    log.ChangeStatusWithDispatcherInvoke(Enum.LogStatus.Loading, (progress * 100).ToString("0.00") + "%");
                                                }
                                                // Same as !islast, since a non-last chunk ends
                                                // before total and its share stays below 1.
                                                if (progress != 1)
                                                {
                                                    this.DownloadHDFSFile(remotePath, fileStream, offset + 1, length, total, log);
                                                }
                                            }
                                            else
                                            {
                                                // A failed copy ends the chain; earlier chunks
                                                // remain written to the stream.
                                                fileStream.Close();
                                                log.ChangeStatusWithDispatcherInvoke(Enum.LogStatus.Failed, cta.Status.ToString());
                                            }
                                        });
                            else
                            {
                                fileStream.Close();
                                log.ChangeStatusWithDispatcherInvoke(Enum.LogStatus.Failed, m.Status.ToString());
                            }
                        });
            }
        }

        public Task AppendHDFSFile(string remotePath, Stream data, Action<Task<string>> continueTask)
        {
            if (_hdfs != null)
            {
                // A null or empty stream sends nothing and returns null, just like the
                // not-connected case. Reading Length needs a seekable stream.
                if (data != null && data.Length > 0)
                {
                    return _hdfs.AppendFile(data, remotePath).ContinueWith(continueTask);
                }
            }
            return null;
        }

        public Task GetHDFSFileStatus(string remotePath, Action<Task<DirectoryEntry>> continueTask)
        {
            if (_hdfs != null)
                return _hdfs.GetFileStatus(remotePath).ContinueWith(continueTask);

            return null;
        }
    }
}
