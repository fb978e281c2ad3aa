/*
 * Checks, without any server, when the dialogs' OK, Save and LoadData commands are enabled, and
 * how ByteUtility turns bytes into HEX text and back. Each test builds a view model, sets its
 * properties, then asks the command's CanExecute. Two tests also check that setting a valid name
 * raises CanExecuteChanged.
 */
using HDFSViewer.Model;
using HDFSViewer.Utility;
using HDFSViewer.ViewModel;
using Xunit;

namespace HDFSViewer.Tests
{
    /// <summary>
    /// The rules that enable the dialogs' commands, and the HEX format of added content.
    /// </summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("127.0.0.1:50070", "hadoop", true)]
        [InlineData("127.0.0.1", "hadoop", false)]
        [InlineData("127.0.0.1:0", "hadoop", false)]
        [InlineData("127.0.0.1:port", "hadoop", false)]
        [InlineData(":50070", "hadoop", false)]
        [InlineData("127.0.0.1:50070", " ", false)]
        public void ConnectHadoopNeedsHostPortAndUser(string connection, string user, bool enabled)
        {
            ConnectHadoopWindowVM vm = new ConnectHadoopWindowVM();
            vm.ConnectionString = connection;
            vm.UserName = user;

            Assert.Equal(enabled, vm.OK.CanExecute(null));
        }

        [Fact]
        public void AddDirectoryNeedsAName()
        {
            AddDirectoryWindowVM vm = new AddDirectoryWindowVM("/data");
            Assert.False(vm.OK.CanExecute(null));
            vm.DirectoryName = "  ";
            Assert.False(vm.OK.CanExecute(null));

            bool raised = false;
            // The handler is attached after the blank-name checks, so only the change to a valid
            // name can set raised.
            vm.OK.CanExecuteChanged += (s, e) => raised = true;
            vm.DirectoryName = "logs";

            Assert.True(raised);
            Assert.True(vm.OK.CanExecute(null));
        }

        [Fact]
        public void AddFileNeedsAName()
        {
            // DoAddFile opens the dialog with no name.
            AddFileWindowVM vm = new AddFileWindowVM("/data", null, false);
            Assert.False(vm.Save.CanExecute(null));

            bool raised = false;
            vm.Save.CanExecuteChanged += (s, e) => raised = true;
            vm.Name = "a.txt";

            Assert.True(raised);
            Assert.True(vm.Save.CanExecute(null));
        }

        /// <summary>
        /// The offset must be a number of zero or more and the length must be above zero, so "-1",
        /// "abc" or a length of "0" keeps LoadData disabled.
        /// </summary>
        [Theory]
        [InlineData("0", "1000", true)]
        [InlineData("0", "0", false)]
        [InlineData("-1", "10", false)]
        [InlineData("abc", "10", false)]
        public void LoadDataNeedsAnOffsetAndAPositiveLength(string offset, string length, bool enabled)
        {
            FileDetailControlVM vm = new FileDetailControlVM(null, new HDFSNodeModel());
            vm.Offset = offset;
            vm.Length = length;

            Assert.Equal(enabled, vm.LoadData.CanExecute(null));
        }

        [Fact]
        public void ChangesTheEncodingBeforeAnyDataIsLoaded()
        {
            FileDetailControlVM vm = new FileDetailControlVM(null, new HDFSNodeModel());

            // With no data loaded, switching encoding either way leaves Content empty.
            vm.SelectedEncoding = "HEX";
            Assert.Equal(string.Empty, vm.Content);
            vm.SelectedEncoding = "UTF8";
            Assert.Equal(string.Empty, vm.Content);
        }

        [Fact]
        public void HexContentIsPairsJoinedByDashes()
        {
            // Each byte is two hex digits and bytes are joined by dashes. A lone digit, a non-hex
            // character or pairs written without dashes give null.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, ByteUtility.GetBytesFromHexString("0A-FF").ToArray());
            Assert.Equal("0A-FF", ByteUtility.GetHexStringFromBytes(new byte[] { 0x0A, 0xFF }));
            Assert.Null(ByteUtility.GetBytesFromHexString("A-FF"));
            Assert.Null(ByteUtility.GetBytesFromHexString("0G"));
            Assert.Null(ByteUtility.GetBytesFromHexString("0AFF"));
        }
    }
}
