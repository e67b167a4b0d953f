using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A node of iFResTreeView: a folder (tag null, Name its path) or a file (tag its path). Checking a folder
    /// checks what lies in it.
    /// </summary>
    public class TTreeData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public object tag { get; set; }
        public ObservableCollection<TTreeData> Children { get; set; } = new ObservableCollection<TTreeData>();

        private bool isCheckSelect;
        public bool IsCheckSelect
        {
            get { return isCheckSelect; }
            set
            {
                if (isCheckSelect == value)
                    return;
                isCheckSelect = value;
                foreach (TTreeData c in Children)
                    c.IsCheckSelect = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCheckSelect"));
            }
        }
    }
}
