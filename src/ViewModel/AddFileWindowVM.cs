using HDFSViewer.Component;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows;

namespace HDFSViewer.ViewModel
{
    /// <summary>
    /// State for the new-file dialog. These are plain properties, so changes made in code do not
    /// update the view.
    /// </summary>
    public class AddFileWindowVM : NotifyObject
    {
        /// <summary>
        /// 文件保存位置
        /// </summary>
        public String DirectoryPath { get; set; }

        public String SelectedEncoding { get; set; }

        public String Content { get; set; }

        public String Name { get; set; }

        public bool NameIsReadonly { get; set; }

        public DelegateCommand Save { get; set; }

        public AddFileWindowVM(string path, string name, bool nameIsReadonly)
        {
            // "UTF8" is one of the names EncodingUtility.ConvertEncoding maps.
            this.SelectedEncoding = "UTF8";
            this.DirectoryPath = path;
            this.Name = name;
            this.Content = string.Empty;
            this.NameIsReadonly = nameIsReadonly;
        }

        private void DoSave()
        {

        }

        private bool DoCanSave()
        {
            // A blank or whitespace-only name cannot be saved.
            return !string.IsNullOrWhiteSpace(Name);
        }
    }
}
