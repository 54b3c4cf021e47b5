/*
 * Adapts parameterless delegates to WPF's ICommand; the command parameter is ignored by both
 * CanExecute and Execute, and without a canExecute predicate the command is always enabled.
 */
using System;
using System.Windows.Input;

namespace BaseLibrary.Common
{
    public class RelayCommand : ICommand
    {
        private readonly Action      _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // execute is required; only canExecute may be null.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute    = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(Object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(Object parameter)
        {
            _execute();
        }

        /// <summary>
        /// CanExecuteChanged is raised only here, so call this after the predicate's inputs change,
        /// or bound controls keep their old enabled state.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var eventHandler = this.CanExecuteChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }
    }
}
