/*
 * Base class whose property setters call RaisePropertyChanged after storing a value, so WPF
 * bindings re-read that property.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace HDFSViewer.Component
{
    public class NotifyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Raises one event per name, in order; a null list does nothing and a repeated name is
        /// raised twice.
        /// </summary>
        public void RaisePropertyChanged(IEnumerable<string> names)
        {
            if (this.PropertyChanged != null && names != null)
            {
                foreach (string name in names)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }
    }
}
