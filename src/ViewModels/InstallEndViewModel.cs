/*
 * Provides the final page after a successful install, built once and then reused. Back leads to
 * the release-notes page, and Next closes the wizard with the Success exit code. Every displayed
 * value is read from the model only when the instance is first constructed.
 */
using System.Windows;
using System.Windows.Input;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    class InstallEndViewModel : ViewModelBase
    {
        private static InstallEndViewModel instance;

        private string productName;
        private string installFolder;
        private Visibility installing;

        /// <summary>
        /// Unlike some other pages, this one does not refresh its fields on later calls, so they
        /// keep the values from the model at first construction.
        /// </summary>
        public static InstallEndViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new InstallEndViewModel(model);
            }
            return instance;
        }

        public string ProductName { get => productName; set => productName = value; }
        public string InstallFolder { get => installFolder; set => installFolder = value; }
        public Visibility Installing { get => installing; set => installing = value; }

        private InstallEndViewModel(MainViewModel model) : base (model)
        {
            // Back is only offered when the release-notes page managed to load its notes file;
            // asking for that page here also creates it if needed.
            BackEnabled = ReleaseNotesViewModel.GetInstance(model).NotesAvailable;
            NextLabel = "Done";
            NextEnabled = true;
            CancelEnabled = false;

            BackCommand = CreateCommand(model, GetBackViewModel);
            NextCommand = CreateCommand(model, null,
                delegate { model.Close((int)MainViewModel.ExitType.Success); }
            );

            ProductName = model.GetProductName();
            InstallFolder = model.InstallFolder;
            // The install folder line is shown only for a Product package and is hidden for every
            // other package type.
            Installing = (model.CurrentPackageType == PackageType.Product) ? Visibility.Visible : Visibility.Hidden;
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { BackCommand, NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            return null;
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return ReleaseNotesViewModel.GetInstance(model);
        }
    }
}
