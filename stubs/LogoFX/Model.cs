// Stand-in for LogoFX's model base class (namespace LogoFX.Data), which no package serves:
// an identified, named model that reports property changes.
using System.ComponentModel;

namespace LogoFX.Data
{
    public class Model<T> : INotifyPropertyChanged
    {
        private T _id;
        private string _name;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Id
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged("Id"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
