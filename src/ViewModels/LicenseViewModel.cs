/*
 * Presents the license text, which is read from a file beside the running assembly. Next stays
 * disabled until the user agrees. Every GetInstance call resets agreement, so coming back to this
 * page requires accepting again. Next leads to the folder page for a Product package and straight
 * to the ready page otherwise. Back returns to the welcome page.
 */
using DorreRel.Utilities;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace DorreRel.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        private static LicenseViewModel instance;

        private bool agreed;
        private string license;

        public static LicenseViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new LicenseViewModel(model);
            }
            // Setting Agreed to false also sets NextEnabled to false, which overrides the true
            // value set in the constructor.
            instance.Agreed = false;
            return instance;
        }

        public string License { get => license; set => license = value; }

        public bool Agreed
        {
            get
            {
                return agreed;
            }
            set
            {
                agreed = value;
                // Only a change notice for NextEnabled is raised, so the Next button tracks the
                // checkbox state.
                NextEnabled = agreed;
                OnPropertyChanged(() => NextEnabled);
            }
        }

        private LicenseViewModel(MainViewModel model) : base(model)
        {
            // read the license text from the file
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            // CodeBase is a file URI, so its escaped path is decoded before taking the directory
            // that holds the license file.
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            String fullPath = Path.Combine(path, model.GetLicenseFileName());
            // The reader detects the encoding from a byte order mark and otherwise falls back to
            // the system default. If the file is missing, the constructor throws before an
            // instance is stored, so the next call tries again.
            using (StreamReader read = new StreamReader(fullPath, Encoding.Default, true))
            {
                License = read.ReadToEnd();
            }

            // initialize the user state
            HeaderTitle = "End-User License Agreement";
            FirstHeader = "Please read the following license agreement and accept the terms.";
            BackEnabled = true;
            NextLabel = "Next";
            NextEnabled = true;
            CancelEnabled = true;

            NextCommand = CreateCommand(model, GetNextViewModel);
            BackCommand = CreateCommand(model, GetBackViewModel);
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            if (model.CurrentPackageType != PackageType.Product)
                return InstallReadyViewModel.GetInstance(model);
            else
                return InstallFolderViewModel.GetInstance(model);
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return WelcomeViewModel.GetInstance(model);
        }
    }
}
