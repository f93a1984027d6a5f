/*
 * ICommand wrapper for ribbon buttons that runs an Action and can ask an optional predicate
 * whether it may run.
 */
using System;
using System.Windows.Input;

namespace AutoCAD.Extensions.UI.Runtime
{
    public class RibbonCommandHandler : ICommand
    {
        /// <summary>
        /// Last answer from CanExecute; it starts false.
        /// </summary>
        private bool couldExecute;
        private Action MethodToExecute { get; set; }
        private Func<object, bool> MethodCanExecute { get; set; }
        public event EventHandler CanExecuteChanged;

        public RibbonCommandHandler(Action methodToExecute, Func<object, bool> methodCanExecute)
        {
            MethodToExecute = methodToExecute;
            MethodCanExecute = methodCanExecute;
        }

        public RibbonCommandHandler(Action methodToExecute)
        {
            MethodToExecute = methodToExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command counts as executable.
            bool currentCouldExecute = MethodCanExecute != null ? MethodCanExecute(parameter) : true;

            // CanExecuteChanged is raised only when the answer differs from the previous one, so
            // the first true answer raises it once.
            if (currentCouldExecute != couldExecute)
            {
                couldExecute = currentCouldExecute;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            return currentCouldExecute;
        }

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public void Execute(object parameter) => MethodToExecute();
    }
}
