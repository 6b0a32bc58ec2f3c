/*
 * Shows the summary page just before installing. It reports which old product will be removed, the
 * package kind, the product name and the target folder. Each GetInstance call refreshes these
 * fields from the model, so returning from an earlier page shows current choices. Install passes
 * model.Install to CreateCommand and moves to the progress page. Back depends on the package type.
 */
using System.Windows;
using System.Windows.Input;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    public class InstallReadyViewModel : ViewModelBase
    {
        private static InstallReadyViewModel instance;

        private string oldProductName;
        private Visibility uninstallingOld;
        private string productLabel;
        private string productName;
        private string installFolder;
        private Visibility installing;

        public static InstallReadyViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new InstallReadyViewModel(model);
            }
            // When there is no product being uninstalled, the old name is null and its line is
            // hidden.
            instance.OldProductName = (model.UninstallingProduct == null) ? null : model.UninstallingProduct.Name;
            instance.UninstallingOld = (model.UninstallingProduct == null) ? Visibility.Hidden : Visibility.Visible;
            // Concatenating with an empty string turns the enum value into its name, such as
            // "Product" or "Patch".
            instance.ProductLabel = model.CurrentPackageType + "";
            instance.ProductName = model.GetProductName();
            instance.InstallFolder = model.InstallFolder;
            // Only a Patch hides the install folder line; every other package type shows it.
            instance.Installing = (model.CurrentPackageType == PackageType.Patch) ? Visibility.Hidden : Visibility.Visible;
            return instance;
        }

        public string OldProductName { get => oldProductName; set => oldProductName = value; }
        public Visibility UninstallingOld { get => uninstallingOld; set => uninstallingOld = value; }
        public string ProductLabel { get => productLabel; set => productLabel = value; }
        public string ProductName { get => productName; set => productName = value; }
        public string InstallFolder { get => installFolder; set => installFolder = value; }
        public Visibility Installing { get => installing; set => installing = value; }

        private InstallReadyViewModel(MainViewModel model) : base (model)
        {
            HeaderTitle = "Ready to Install";
            FirstHeader = "Click Install to start installation, Back to change installation settings,";
            SecondHeader = "or Cancel to exit the wizard.";
            
            BackEnabled = true;
            NextLabel = "Install";
            NextEnabled = true;
            CancelEnabled = true;

            NextCommand = CreateCommand(model, GetNextViewModel,
                delegate { model.Install(); }
            );
            BackCommand = CreateCommand(model, GetBackViewModel);
        }

        /// <summary>
        /// Only Install is returned here, even though a Back command is built as well.
        /// </summary>
        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            // The true argument clears any target text left on the shared progress page from an
            // earlier run.
            return ProgressViewModel.GetInstance(model, PackageAction.Install, true);
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            // Only a Product package came here through the folder page; others came from the
            // license page.
            if (model.CurrentPackageType != PackageType.Product)
                return LicenseViewModel.GetInstance(model);
            return InstallFolderViewModel.GetInstance(model);
        }
    }
}
