/*
 * Builds the wizard's first page once and hands back that same page on every later call. Its
 * texts, including the product name read from the model, are fixed at construction, and Next, the
 * only action command, leads to LicenseViewModel.
 */
using System.Windows.Input;

namespace DorreRel.ViewModels
{
    /// <summary>
    /// First page of an interactive install. Next leads to the license page.
    /// </summary>
    public class WelcomeViewModel : ViewModelBase
    {
        private static WelcomeViewModel instance;

        /// <summary>
        /// Only the first call's model is used. Later calls return the existing page and ignore the
        /// model they pass.
        /// </summary>
        public static WelcomeViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new WelcomeViewModel(model);
            }
            return instance;
        }

        private WelcomeViewModel(MainViewModel model) : base(model)
        {
            HeaderTitle = "Welcome to the Setup Wizard";
            // The product name is read once here, so a later change to it does not show on this
            // page.
            FirstHeader = "The Setup Wizard will install " + model.GetProductName() + " on your computer.";
            SecondHeader = "Click Next to continue or Cancel to exit the wizard.";

            BackEnabled = false;
            NextLabel = "Next";
            NextEnabled = true;
            CancelEnabled = true;

            NextCommand = CreateCommand(model, GetNextViewModel);
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            return LicenseViewModel.GetInstance(model);
        }

        /// <summary>
        /// Null marks this as the first page, which is why BackEnabled is false.
        /// </summary>
        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return null;
        }
    }
}
