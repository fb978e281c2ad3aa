using HDFSViewer.Component;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows;

namespace HDFSViewer.ViewModel
{
    /// <summary>
    /// State for the new-file dialog. Apart from Name, these are plain properties, so changes made in
    /// code do not update the view.
    /// </summary>
    public class AddFileWindowVM : NotifyObject
    {
        /// <summary>
        /// 文件保存位置
        /// </summary>
        public String DirectoryPath { get; set; }

        public String SelectedEncoding { get; set; }

        public String Content { get; set; }

        private String _name = null;
        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                // Save's CanExecute depends on Name, so it is re-queried on every change.
                this.Save.RaiseCanExecuteChanged();
                RaisePropertyChanged("Name");
            }
        }

        public bool NameIsReadonly { get; set; }

        public DelegateCommand Save { get; set; }

        public AddFileWindowVM(string path, string name, bool nameIsReadonly)
        {
            // The Name setter uses Save, so Save is created first.
            this.Save = new DelegateCommand(DoSave, DoCanSave);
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
