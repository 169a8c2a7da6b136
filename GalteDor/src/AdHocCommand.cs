/*
 * Adapts two delegates to ICommand: CanExecute calls SetCanExecute and Execute calls SetExecute,
 * each with the given parameter. A null SetCanExecute counts as always executable, and a null
 * SetExecute does nothing. The owner calls RaiseCanExecuteChanged whenever the result of
 * SetCanExecute may have changed.
 */
using System;
using System.Windows.Input;

namespace GalteDor
{
    /// <summary>
    /// A command whose CanExecute and Execute are delegates given by its maker
    /// </summary>
    public class AdHocCommand : ICommand
    {
        public Func<object, bool> SetCanExecute { get; set; }

        public Action<object> SetExecute { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return SetCanExecute == null || SetCanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (SetExecute != null)
                SetExecute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
