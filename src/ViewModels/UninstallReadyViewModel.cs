/*
 * Shows the page confirming an uninstall. The product name is refreshed from the model on every
 * GetInstance call. Uninstall passes model.Uninstall to CreateCommand and moves to the progress
 * page. There is no Back.
 */
using System.Windows.Input;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    public class UninstallReadyViewModel : ViewModelBase
    {
        private static UninstallReadyViewModel instance;

        private string productName;

        public static UninstallReadyViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new UninstallReadyViewModel(model);
            }
            instance.ProductName = model.GetProductName();
            return instance;
        }

        public string ProductName { get => productName; set => productName = value; }

        private UninstallReadyViewModel(MainViewModel model) : base(model)
        {
            BackEnabled = false;
            NextLabel = "Uninstall";
            NextEnabled = true;
            CancelEnabled = true;

            NextCommand = CreateCommand(model, GetNextViewModel,
                delegate { model.Uninstall(); }
            );
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            // The Uninstall action only names the progress header if the shared progress page is
            // created here first; true clears old target text.
            return ProgressViewModel.GetInstance(model, PackageAction.Uninstall, true);
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return null;
        }
    }
}
