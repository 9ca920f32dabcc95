/*
 * Runs a command delegate so that anything it throws, either directly or from the task it returns,
 * is caught and reported to the ILoggerService resolved from FreshIOC rather than escaping the
 * async void Execute. Plain actions are wrapped so they return an already completed task. Async
 * replaces the delegate and returns the same instance, so only the last delegate set is the one
 * run.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Services.Contracts;

namespace Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand
{
    /// <summary>
    /// Command whose delegate never brings the app down: what the delegate throws, synchronously or
    /// from its task, is caught and tracked through ILoggerService.
    /// </summary>
    public class SafeCommand : ICommand
    {
        private Func<object, Task> _execute;

        public SafeCommand()
        {
        }

        public SafeCommand(Action execute) : this(parameter => execute())
        {
        }

        public SafeCommand(Action<object> execute)
        {
            _execute = parameter =>
            {
                execute(parameter);
                return Task.CompletedTask;
            };
        }

        public event EventHandler CanExecuteChanged;

        public ICommand Async(Func<Task> execute)
        {
            return Async(parameter => execute());
        }

        public ICommand Async(Func<object, Task> execute)
        {
            _execute = execute;
            return this;
        }

        /// <summary>
        /// The parameterless constructor leaves no delegate, so CanExecute stays false until Async
        /// is called.
        /// </summary>
        public bool CanExecute(object parameter) => _execute != null;

        public async void Execute(object parameter)
        {
            try
            {
                await _execute(parameter);
            }
            catch (Exception e)
            {
                FreshIOC.Container.Resolve<ILoggerService>()?.TrackError(e);
            }
        }
    }
}
