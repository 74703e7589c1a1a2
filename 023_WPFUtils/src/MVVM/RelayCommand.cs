/*
 * Adapts an action delegate and an optional predicate to WPF's ICommand, so views can bind
 * controls to view-model code. CanExecuteChanged is forwarded to CommandManager.RequerySuggested,
 * so WPF decides when to re-query CanExecute and this class never raises the event itself.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace WPFUtils.MVVM
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                // A command without an action is rejected at construction, so Execute never has to
                // check for null.
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// CanExecute is not checked here. Callers such as bound WPF controls are expected to check
        /// it first.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
