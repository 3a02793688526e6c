// Stand-in for Prism's DelegateCommand and DelegateCommand<T> (Prism.Commands): ICommands that
// run a delegate and can always execute.
using System;
using System.Globalization;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>Never raised: these commands can always execute.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => ExecuteWith(parameter);

        protected abstract void ExecuteWith(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        protected override void ExecuteWith(object parameter) => _executeMethod();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute(T parameter) => _executeMethod(parameter);

        /// <summary>Converts the command parameter to T (null gives default(T)) and runs the delegate.</summary>
        protected override void ExecuteWith(object parameter)
        {
            if (parameter == null || parameter is T)
            {
                Execute(parameter == null ? default : (T)parameter);
                return;
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            Execute((T)Convert.ChangeType(parameter, target, CultureInfo.InvariantCulture));
        }
    }
}
