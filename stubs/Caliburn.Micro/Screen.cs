// Stand-in for Caliburn.Micro 3's screen base classes (namespace Caliburn.Micro), which no package
// serves in that version: property-change notice, display name, activation and TryClose.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Caliburn.Micro
{
    /// <summary>Raises PropertyChanged for a named property.</summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Takes the property's name from an expression such as () => UserName.</summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(((MemberExpression) property.Body).Member.Name);
        }
    }

    /// <summary>A view model with a title, activated while its view is shown.</summary>
    public class Screen : PropertyChangedBase
    {
        private string _displayName;

        /// <summary>Set by the window manager: closes the view the screen is shown in.</summary>
        internal Action<bool?> CloseView;

        public Screen()
        {
            _displayName = GetType().FullName;
        }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyOfPropertyChange(nameof(DisplayName));
            }
        }

        public bool IsActive { get; private set; }

        internal void Activate()
        {
            if (IsActive) return;
            IsActive = true;
            OnActivate();
        }

        internal void Deactivate(bool close)
        {
            if (!IsActive) return;
            IsActive = false;
            OnDeactivate(close);
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>Closes the view the screen is shown in; without one only deactivates it.</summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            if (CloseView != null)
                CloseView(dialogResult);
            else
                Deactivate(true);
        }
    }
}
