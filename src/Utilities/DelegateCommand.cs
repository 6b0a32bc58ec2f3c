/*
 * Adapts a parameterless action and an optional condition to WPF's ICommand; the command parameter
 * is ignored.
 */
using System;
using System.Windows.Input;

namespace DorreRel.Utilities
{
    public class DelegateCommand : ICommand
    {
        private Action executionAction;
        private Func<bool> canExecutePredicate;

        public DelegateCommand(Action execute)
            : this(execute, null) {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute) {
            if (execute == null) {
                throw new ArgumentNullException("execute");
            }
            this.executionAction = execute;
            this.canExecutePredicate = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Not raised automatically. Whoever changes what the predicate reads must call this, so
        /// that bound controls query CanExecute again.
        /// </summary>
        public void OnCanExecuteChanged() {
            EventHandler handler = this.CanExecuteChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter) {
            // With no predicate, the command is always executable.
            return this.canExecutePredicate == null || this.canExecutePredicate();
        }

        public void Execute(object parameter) {
            // Running a disabled command is an error rather than a no-op.
            if (!this.CanExecute(parameter)) {
                throw new InvalidOperationException("The command is not valid for execution, check the CanExecute method before attempting to execute.");
            }
            this.executionAction();
        }
    }
}
