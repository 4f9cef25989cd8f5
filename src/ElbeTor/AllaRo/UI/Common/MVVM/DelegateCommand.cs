/*
 * An ICommand that runs a caller-supplied action and asks an optional predicate whether it may
 * run, with change notification handed to WPF's CommandManager.
 */
using System;
using System.Windows.Input;

namespace ElbeTor.AllaRo.UI.Common.MVVM
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> executeCallback;
        private readonly Predicate<object> canExecuteCallback;
        public DelegateCommand(Action<object> execute) :
            this(execute, null)
        {
        }
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.executeCallback = execute;
            this.canExecuteCallback = canExecute;
        }

        #region ICommand Members
        /// <summary>
        /// Handlers join CommandManager.RequerySuggested, so they fire on WPF's global requery
        /// rather than on a call from this class.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // No predicate means the command is always executable.
            return this.canExecuteCallback == null ? true : this.canExecuteCallback(parameter);
        }

        public void Execute(object parameter)
        {
            // A null action makes Execute a no-op.
            if (this.executeCallback != null)
            {
                this.executeCallback(parameter);
            }
        }

        public void OnCanExecuteChanged()
        {
        }
        #endregion
    }
}
