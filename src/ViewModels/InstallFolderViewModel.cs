using System.Windows.Input;
using Microsoft.Win32;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    /// <summary>
    /// Destination folder page. GetInstance refreshes the suggested folder and the list of
    /// installed products on every visit.
    /// </summary>
    class InstallFolderViewModel : ViewModelBase
    {
        private static InstallFolderViewModel instance;

        private string origInstallFolder;
        private string installFolder;
        private ICommand browseCommand;
        private List<Product> products;

        public static InstallFolderViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new InstallFolderViewModel(model);
            }
            // Recomputed on every visit from the folder captured at first creation. This replaces
            // any folder picked with Browse earlier.
            instance.FindValidFolder(instance.origInstallFolder, 0);
            instance.FindProducts(model);
            return instance;
        }

        public ICommand BrowseCommand { get => browseCommand; set => browseCommand = value; }
        public string InstallFolder
        {
            get
            {
                return installFolder;
            }
            set
            {
                installFolder = value;
                OnPropertyChanged(() => InstallFolder);
            }
        }
        public List<Product> Products { get => products; set => products = value; }

        private InstallFolderViewModel(MainViewModel model) : base(model)
        {
            // A null model folder is treated as empty.
            origInstallFolder = (model.InstallFolder == null) ? "" : model.InstallFolder.Trim();
            Products = new List<Product>();

            HeaderTitle = "Destination Folder";
            FirstHeader = "Click Next to install to the default folder or Browse to choose another.";
            BackEnabled = true;
            NextLabel = "Next";
            NextEnabled = true;
            CancelEnabled = true;

            BackCommand = CreateCommand(model, GetBackViewModel);
            // The folder is trimmed, then checked. An empty name, an existing file, or a non-empty
            // directory is refused with a message and false is returned. A missing or empty
            // directory is accepted. model.InstallFolder is written only on success.
            NextCommand = CreateCommand(model, GetNextViewModel, null,
                delegate
                    {
                        string installFolder = (InstallFolder == null) ? "" : InstallFolder.Trim();
                        if (installFolder.Length == 0)
                        {
                            MessageBox.Show(model.GetWindow(),
                                "The folder name is invalid.", "Invalid Folder");
                            return false;
                        }
                        else if (File.Exists(installFolder) || (Directory.Exists(installFolder) &&
                                 Directory.GetFileSystemEntries(installFolder).Length > 0))
                        {
                            MessageBox.Show(model.GetWindow(),
                                "The folder already exists and is not empty. Please choose a new or an empty folder.", "Invalid Folder");
                            return false;
                        }
                        model.InstallFolder = installFolder;
                        return true;
                    }
            );
            // Only an existing directory from an OK result is taken. Cancel or a blank path leaves
            // the current value. Emptiness is checked later by Next.
            BrowseCommand = new DelegateCommand(
                delegate
                    {
                        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                        {
                            DialogResult result = dialog.ShowDialog(model.GetWindow());

                            string folder;
                            if (result == DialogResult.OK && (folder = dialog.SelectedPath) != null && (folder = folder.Trim()).Length > 0 &&
                                Directory.Exists(folder))
                            {
                                InstallFolder = folder;
                            }
                        }
                    }
            );
        }

        /// <summary>
        /// Tries folder, then folder(1), folder(2) and so on until it finds a candidate that is
        /// neither a file nor a non-empty directory. For example, if "C:\App" and "C:\App(1)" hold
        /// files, the result is "C:\App(2)". Each occupied candidate adds one recursion level.
        /// </summary>
        private void FindValidFolder(String folder, int hits)
        {
            String dir = (hits <= 0) ? folder : folder + "(" + hits + ")";
            if (dir.Length == 0 || File.Exists(dir) || (Directory.Exists(dir) && Directory.GetFileSystemEntries(dir).Length > 0))
            {
                FindValidFolder(folder, hits + 1);
            }
            else
            {
                InstallFolder = dir;
            }
        }

        public override ICommand[] GetActionCommands()
        {
            return new[] { NextCommand, BackCommand };
        }

        protected override ViewModelBase GetNextViewModel(MainViewModel model)
        {
            return InstallReadyViewModel.GetInstance(model);
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return LicenseViewModel.GetInstance(model);
        }

        /// <summary>
        /// Version.Equals compares every component, so 1.2 does not match 1.2.0. Returns null when
        /// no product matches.
        /// </summary>
        public Product GetProduct(Version version)
        {
            return Products.Find(product => (product.Version.Equals(version)));
        }

        /// <summary>
        /// Orders strings by alternating runs of digits and non-digits. Digit runs are compared as
        /// integers. For example, "v2" against "v10" compares "v" = "v", then 2 - 10 = -8, so "v2"
        /// sorts first. The enumerators and run types are kept in fields, so one instance must not
        /// run two comparisons at once.
        /// </summary>
        class AlphaNumComparer<T> : IComparer<T>
        {
            private bool[] typeNum = new bool[2];
            private IEnumerator<char>[] e;//enumerators

            public int Compare(T t1, T t2)
            {
                //The character arrays in which the blocks of alphanumeric or non-alphanumeric sequences are stored
                string[] sa1;

                //Obtain a character enumerator for the two strings
                sa1 = new string[] { t1.ToString(), t2.ToString() };
                // Empty strings never enter the loop. Two empty strings are equal, and an empty
                // string sorts before a non-empty one.
                e = new IEnumerator<char>[] { sa1[0].GetEnumerator(), sa1[1].GetEnumerator() };

                //Advance both enumerators to the first elements in the character sequence
                bool[] more = new bool[] { e[0].MoveNext(), e[1].MoveNext() };

                //enter a loop which will continue until one of the string have no more
                //blocks to compare
                while (more[0] && more[1])
                {
                    //fetch next block from the two strings
                    sa1 = new string[] { getNextBlock(0), getNextBlock(1) };

                    //Compare the two blocks
                    //first, if they are both numeric blocks, convert them to integers and compares those
                    //two integers. This will cause the sentence "5.x" to preceed the sentence "10.x"
                    //where a string compare using CompareTo would fail.
                    int result;
                    if (typeNum[0] && typeNum[1])
                    { //two numbers
                        // The result is a difference, not just -1/0/1. A digit run outside the int
                        // range makes int.Parse throw. Runs such as "007" and "7" compare equal,
                        // and comparison goes on with the next run.
                        result = int.Parse(sa1[0]) - int.Parse(sa1[1]);
                    }
                    else
                        result = sa1[0].CompareTo(sa1[1]);

                    //If the comparison yielded anything but zero, and do not continue the comparison
                    //because we already know the result
                    if (result != 0)
                    {
                        return result;
                    }

                    // getNextBlock nulls the enumerator once its string is used up. That is the
                    // only signal that no blocks remain.
                    more[0] = (e[0] != null);
                    more[1] = (e[1] != null);

                }
                //It reached the end of one or both strings without a result from the block comparison
                //if the first string has more blocks, it is greater, if the second string has more blocks,
                //it is greater if none of the strings have more blocks, it is equal
                return (more[0]) ? 1 : ((more[1]) ? -1 : 0);
            }

            //This block will copy characters from the current enumerator until it either
            //reaches the end of the string, or a transition between numeric and non numeric
            //characters is needed.
            //When it returns, the enumerator will be at the last visited position.
            private string getNextBlock(int index)
            {
                // Precondition: the enumerator is already on a valid character. The loop reads one
                // character past the run, so that character starts the next block.
                IEnumerator<char> cValue;
                cValue = e[index];
                char temp = cValue.Current;
                //the element already in the enumerator is the first element of the new
                //substring
                string str = new string(temp, 1);

                //copy the initial value and type, as this will be needed
                //in subsequent iterations
                typeNum[index] = Char.IsDigit(temp);

                //bool to indicate whether the enumerator ran out of elements
                bool more;
                while (
                    //fetch next element
                    (more = cValue.MoveNext())
                    //check if we are still processing the contents of the same type
                    && typeNum[index] == Char.IsDigit((temp = cValue.Current))
                )
                    str += temp;

                //if no longer enumerating characters, then remove the reference in e.
                if (!more)
                {
                    e[index] = null;
                }
                return str;
            }
        }

        /// <summary>
        /// Rebuilds Products from the machine-wide uninstall entries whose BundleUpgradeCode
        /// matches this bundle.
        /// </summary>
        private void FindProducts(MainViewModel model)
        {
            String bundleUpgradeCode = model.GetBundleUpgradeCode().ToLower();

            // Cleared first so repeated visits do not duplicate entries.
            Products.Clear();

            //Windows folder to search
            String uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            //Open base folder
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstall))
            {
                //Enumerate all children applications
                foreach (string subkey in key.GetSubKeyNames())
                {
                    using (RegistryKey subkeyfolder = key.OpenSubKey(subkey))
                    {
                        object bundleCode = subkeyfolder.GetValue("BundleUpgradeCode");
                        // Only multi-string values are matched, compared case-insensitively.
                        // Entries holding a plain string, or no value, are skipped.
                        if (!((bundleCode is String[]) && ((String[])bundleCode).Any(c => c.ToLower().Equals(bundleUpgradeCode))))
                            continue;

                        String displayName = (String)subkeyfolder.GetValue("DisplayName");
                        String displayVersion = (String)subkeyfolder.GetValue("DisplayVersion");
                        String uninstallString = (String)subkeyfolder.GetValue("UninstallString");

                        // Takes the text between the first two double quotes. For example,
                        // "\"C:\x\setup.exe\" /uninstall" gives C:\x\setup.exe.
                        int i = uninstallString.IndexOf('"');
                        int j = uninstallString.IndexOf('"', i + 1);
                        String uninstallProgram = uninstallString.Substring(i + 1, j - i - 1);

                        // The registered arguments are dropped in favor of these fixed ones.
                        String uninstallParams = "/uninstall /quiet";
                        String bundleProviderKey = (String)subkeyfolder.GetValue("BundleProviderKey");
                        String installLocation = (String)subkeyfolder.GetValue("InstallLocation");

                        // new Version needs two to four numeric parts in DisplayVersion, such as
                        // "2.1.0". Any other form throws.
                        Products.Add(new Product
                        {
                            Version = new Version(displayVersion),
                            Name = displayName,
                            UninstallString = uninstallProgram,
                            UninstallArgs = uninstallParams,
                            BundleId = bundleProviderKey,
                            Location = installLocation,
                            PackageType = PackageType.Product
                        });
                    }
                }
                // Sorted once, after every matching entry has been added.
                Products.Sort(new AlphaNumComparer<Product>());
            }
        }
    }
}
