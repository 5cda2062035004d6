// Stand-in for DevExpress.Mvvm.DelegateCommand and DelegateCommand<T>: commands that run their
// delegate (DelegateCommand<T> with the command parameter, converted to T); WPF's CommandManager
// raises their CanExecuteChanged when it asks commands to requery.
using System;
using System.Globalization;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    /// <summary>
    /// Unlike the DevExpress class, which also accepts a canExecute delegate, this stub takes only
    /// an action, so CanExecute returns true for every parameter.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(ConvertParameter(parameter));
        }

        private static T ConvertParameter(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T value)
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum && parameter is string name)
            {
                return (T)Enum.Parse(target, name);
            }
            return (T)Convert.ChangeType(parameter, target, CultureInfo.InvariantCulture);
        }
    }
}
