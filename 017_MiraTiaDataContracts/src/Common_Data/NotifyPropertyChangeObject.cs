using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Base of change-tracked settings: while tracking is on, every property set through
    /// ApplyPropertyChange to a new value records the backing member's name in Changes, with the
    /// value it had before its first change.
    /// </summary>
    public class NotifyPropertyChangeObject : INotifyPropertyChanged
    {
        private bool _isTracking = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public IDictionary<string, object> Changes { get; } = new Dictionary<string, object>();

        public void StartTracking()
        {
            _isTracking = true;
        }

        public void StopTracking()
        {
            _isTracking = false;
        }

        internal void SetChanged(string name, object oldValue)
        {
            if (_isTracking && !Changes.ContainsKey(name))
            {
                Changes.Add(name, oldValue);
            }
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public static class NotifyPropertyChangeObjectExtensions
    {
        /// <summary>
        /// Stores value in field; when it differs, the member named by the expression is marked
        /// as changed.
        /// </summary>
        public static void ApplyPropertyChange<T, F>(this T obj, ref F field, Expression<Func<T, F>> member, F value)
            where T : NotifyPropertyChangeObject
        {
            if (EqualityComparer<F>.Default.Equals(field, value))
            {
                return;
            }
            var oldValue = field;
            field = value;
            obj.SetChanged(((MemberExpression)member.Body).Member.Name, oldValue);
        }
    }
}
