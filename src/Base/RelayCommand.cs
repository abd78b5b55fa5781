using System;
using System.Windows.Input;

namespace ViewModels.Base
{
    /// <summary>
    /// Command that runs the given action. It can always execute: a step disables its buttons
    /// through its own IsXEnabled properties.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
