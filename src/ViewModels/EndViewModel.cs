/*
 * Each page of the setup wizard's closing screen is kept as one static instance, built on the
 * first request. Every GetInstance call after that rewrites the button label, title and
 * description from its arguments. Next is the only command offered, and it closes the wizard with
 * an exit code. Back and Cancel are disabled, and there is no page before or after this one.
 */
using DorreRel.Utilities;
using System.Windows.Input;

namespace DorreRel.ViewModels
{
    public class EndViewModel : ViewModelBase
    {
        protected static EndViewModel instance;

        private string statusTitle;
        private string endDescription;

        /// <summary>
        /// The exit code and model are captured only when the instance is first built, so an
        /// exitCode passed on later calls has no effect. A null message means success and a
        /// non-null one means interruption. For example, with actionInMsg true, action Install and
        /// message "disk full", the description becomes "Install failed: disk full."; with a null
        /// message it becomes "Install completed.". When actionInMsg is false, the description is
        /// the message as given, which may be null.
        /// </summary>
        public static EndViewModel GetInstance(MainViewModel model, bool actionInMsg, string message, int exitCode)
        {
            if (instance == null)
            {
                instance = new EndViewModel(model, exitCode);
            }

            instance.NextLabel = (message == null) ? "Done" : "Close";
            instance.StatusTitle = (message == null) ? "has Completed" : "was Interrupted";
            instance.EndDescription = (actionInMsg ? model.CurrentPackageAction + ((message == null) ? " completed" : " failed: " + message) + "." : message);  
            return instance;
        }

        public string StatusTitle { get => statusTitle; set => statusTitle = value; }
        public string EndDescription { get => endDescription; set => endDescription = value; }

        private EndViewModel(MainViewModel model, int exitCode) : base(model)
        {
            BackEnabled = false;
            NextEnabled = true;
            CancelEnabled = false;

            NextCommand = CreateCommand(model, null,
                delegate { model.Close(exitCode); }
            );
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            return null;
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return null;
        }
    }
}
