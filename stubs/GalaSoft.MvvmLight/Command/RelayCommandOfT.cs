// Stand-in for MvvmLight's RelayCommand<T>: an ICommand that runs its delegate with the command
// parameter (converted to T; null or a wrong type gives default(T)).
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        /// <summary>
        /// A command that can always execute. keepTargetAlive: the delegate is always held strongly here.
        /// </summary>
        public RelayCommand(Action<T> execute, bool keepTargetAlive = false)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(ConvertParameter(parameter));
            }
        }

        private static T ConvertParameter(object parameter)
        {
            if (parameter is T typed)
            {
                return typed;
            }
            if (parameter == null)
            {
                return default(T);
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (parameter is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                try
                {
                    return (T)Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return default(T);
                }
                catch (InvalidCastException)
                {
                    return default(T);
                }
            }
            return default(T);
        }
    }
}
