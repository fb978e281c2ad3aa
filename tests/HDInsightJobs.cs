using System;
using HDFSViewer.ViewModel;
using Xunit;

namespace HDFSViewer.Tests
{
    /// <summary>
    /// The same jobs on a blob container of the Azure Storage emulator that BLOB_ENDPOINT names, with
    /// the account and key that AZURITE_ACCOUNTS gives it (see README).
    /// </summary>
    public class HDInsightJobs : HDFSJobs, IDisposable
    {
        private static readonly string[] Account = Environment.GetEnvironmentVariable("AZURITE_ACCOUNTS").Split(':');

        public HDInsightJobs()
        {
            // As DoConnectHDInsight connects, on a new container of this test's own.
            Hdfs.InitiateHDFS("hadoop", Account[0], Account[1], "test" + Guid.NewGuid().ToString("N"), true);
        }

        protected override string ListingPath(string folder)
        {
            // GetDirectoryAndFile lists an HDInsight folder with a trailing slash.
            return folder.EndsWith("/") ? folder : folder + "/";
        }

        protected override string MissingPathMessage
        {
            get { return "The specified blob does not exist"; }
        }

        public void Dispose()
        {
            Hdfs.Clear();
        }

        [Fact]
        public void ConnectHDInsightNeedsEveryField()
        {
            ConnectHDInsightWindowVM vm = new ConnectHDInsightWindowVM();
            Assert.True(vm.OK.CanExecute(null));

            vm.ContainerName = " ";

            Assert.False(vm.OK.CanExecute(null));
        }

        [Fact]
        public void AKeyThatIsNotBase64FailsTheConnect()
        {
            Hdfs.Clear();

            Assert.ThrowsAny<FormatException>(() => Hdfs.InitiateHDFS("hadoop", Account[0], "not a key!", "default", true));
            Assert.False(Hdfs.Initiated);
        }
    }
}
