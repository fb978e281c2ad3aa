using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HDFSViewer.Component;
using HDFSViewer.Model;
using Microsoft.Hadoop.WebHDFS;
using Xunit;

// HDFS is one shared instance, so the tests that connect it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HDFSViewer.Tests
{
    /// <summary>
    /// Each job of the main window, run through HDFS as MainWindowVM runs it, on a fresh file system.
    /// </summary>
    public abstract class HDFSJobs
    {
        protected static HDFS Hdfs
        {
            get { return HDFS.GetInstance(); }
        }

        /// <summary>The path that GetDirectoryAndFile lists for a folder on this side.</summary>
        protected abstract string ListingPath(string folder);

        /// <summary>A part of the message with which a call on a missing path fails.</summary>
        protected abstract string MissingPathMessage { get; }

        protected static T Run<T>(Func<Action<Task<T>>, Task> call)
        {
            Task<T> result = null;
            call(t => result = t).Wait();
            return result.Result;
        }

        protected static string[] Names(System.Collections.Generic.IEnumerable<DirectoryEntry> entries)
        {
            // As MainWindowVM names a node: the part after the last slash.
            return entries.Select(e => e.PathSuffix.Substring(e.PathSuffix.LastIndexOf('/') + 1)).ToArray();
        }

        private static Stream Text(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        private static string Read(string path, int offset, int length)
        {
            HttpResponseMessage reply = Run<HttpResponseMessage>(c => Hdfs.OpenHDFSFile(path, offset, length, c));
            return reply.Content.ReadAsStringAsync().Result;
        }

        private static void Add(string path, string text)
        {
            Run<string>(c => Hdfs.AddHDFSFile(path, Text(text), c));
        }

        [Fact]
        public void ListsFoldersBeforeFiles()
        {
            Assert.True(Run<bool>(c => Hdfs.CreateHDFSDirectory("/list/sub", c)));
            Add("/list/a.txt", "a");

            DirectoryListing listing = Run<DirectoryListing>(c => Hdfs.GetHDFSDirectoryStatus(ListingPath("/list"), c));

            Assert.Equal(new[] { "sub" }, Names(listing.Directories));
            Assert.Equal(new[] { "a.txt" }, Names(listing.Files));
        }

        [Fact]
        public void CreatesAnEmptyFolder()
        {
            Assert.True(Run<bool>(c => Hdfs.CreateHDFSDirectory("/made", c)));

            DirectoryListing root = Run<DirectoryListing>(c => Hdfs.GetHDFSDirectoryStatus(ListingPath("/"), c));
            Assert.Equal(new[] { "made" }, Names(root.Directories));
            Assert.Empty(Run<DirectoryListing>(c => Hdfs.GetHDFSDirectoryStatus(ListingPath("/made"), c)).Files);
        }

        [Fact]
        public void DeletesAFolderWithItsFiles()
        {
            Add("/gone/x.txt", "x");
            Add("/kept.txt", "k");

            Run<bool>(c => Hdfs.DeleteHDFSDirectory("/gone", c));

            DirectoryListing root = Run<DirectoryListing>(c => Hdfs.GetHDFSDirectoryStatus(ListingPath("/"), c));
            Assert.Empty(root.Directories);
            Assert.Equal(new[] { "kept.txt" }, Names(root.Files));
        }

        [Fact]
        public void UploadsALocalFile()
        {
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "uploaded");
            try
            {
                Run<string>(c => Hdfs.UploadHDFSFile("/up.txt", local, c));
            }
            finally
            {
                File.Delete(local);
            }

            Assert.Equal("uploaded", Read("/up.txt", 0, 100));
        }

        [Fact]
        public void AddsAFileUnderTheRootWithADoubledSlash()
        {
            // DoAddFile joins the root's path "/" and the name with another "/".
            Add("//added.txt", "added");

            Assert.Equal("added", Read("/added.txt", 0, 100));
        }

        [Fact]
        public void OpensAPartOfAFile()
        {
            Add("/digits.txt", "0123456789");

            Assert.Equal("234", Read("/digits.txt", 2, 3));
            Assert.Equal("89", Read("/digits.txt", 8, 100));
            Assert.Equal(string.Empty, Read("/digits.txt", 0, 0));
        }

        [Fact]
        public void AppendsToAFile()
        {
            Add("/log.txt", "ab");

            Run<string>(c => Hdfs.AppendHDFSFile("/log.txt", Text("cd"), c));

            Assert.Equal("abcd", Read("/log.txt", 0, 100));
            Assert.Null(Hdfs.AppendHDFSFile("/log.txt", new MemoryStream(), t => { }));
        }

        [Fact]
        public void GivesTheLengthOfAFile()
        {
            Add("/five.txt", "12345");

            Assert.Equal(5, Run<DirectoryEntry>(c => Hdfs.GetHDFSFileStatus("/five.txt", c)).Length);
        }

        [Fact]
        public void ClosesTheLocalFileWhenADownloadFails()
        {
            // As DoDownloadFile starts it, for a file that is gone once its length is known.
            MemoryStream local = new MemoryStream();
            Hdfs.DownloadHDFSFile("/gone.txt", local, 0, 1048576, 10, new OperationLogModel("DownloadFile", "/gone.txt"));

            Assert.True(SpinWait.SpinUntil(() => !local.CanWrite, 5000));
        }

        [Fact]
        public async Task FailsOnAMissingPathWithTheServersMessage()
        {
            Task<DirectoryEntry> status = null;
            await Hdfs.GetHDFSFileStatus("/missing.txt", t => status = t);

            Assert.Equal(TaskStatus.Faulted, status.Status);
            Assert.Contains(MissingPathMessage, status.Exception.InnerException.Message);
        }

        [Fact]
        public void DoesNothingOnceDisconnected()
        {
            Hdfs.Clear();

            Assert.False(Hdfs.Initiated);
            Assert.Null(Hdfs.GetHDFSDirectoryStatus("/", t => { }));
        }
    }

    public class HadoopJobs : HDFSJobs, IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "webhdfs-" + Guid.NewGuid().ToString("N"));
        private readonly WebHDFSServer.WebHDFSServer _server;

        public HadoopJobs()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new WebHDFSServer.WebHDFSServer(port, _folder);
            _server.Start();
            // As DoConnectHadoop connects, with "http://" before the dialog's host:port.
            Hdfs.InitiateHDFS("http://127.0.0.1:" + port, "hadoop");
        }

        protected override string ListingPath(string folder)
        {
            return folder;
        }

        protected override string MissingPathMessage
        {
            get { return "File does not exist: /missing.txt"; }
        }

        public void Dispose()
        {
            Hdfs.Clear();
            _server.Stop();
            Directory.Delete(_folder, true);
        }
    }
}
