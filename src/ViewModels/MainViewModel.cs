/*
 * Drives an installer bootstrapper's user interface: it receives the bootstrapper engine's
 * callbacks, decides whether this bundle may install, upgrade, patch or uninstall, and switches
 * the shown page view model to match. Detection first fills detectedProducts from
 * DetectRelatedBundle, then DetectComplete judges that list and shows a page or, in quiet mode,
 * plans at once. Install or Uninstall sets Busy and plans, PlanRelatedBundle chooses which related
 * bundles to remove, PlanComplete applies, and ApplyComplete writes follow-up state and picks the
 * end page. Cache, verify and execute failures pile up in errorMsg, and any non-null value marks
 * the run failed. A cancel while busy only sets a flag, which the plan and package callbacks turn
 * into an engine cancel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using DorreRel.Utilities;
using DorreRel.Models;

namespace DorreRel.ViewModels
{
    /// <summary>
    /// Acts as both the shell view model, which holds the window title and current page, and the
    /// engine event sink registered with the model; the page view models reach back to it through
    /// GetInstance(this).
    /// </summary>
    public class MainViewModel : PropertyHandler, IBootStrapperEventHandler
    {
        /// <summary>
        /// Exit codes passed to Close; they share the range with raw engine status codes, which
        /// quiet failures pass straight through, so Success must stay 0 to match a status of 0.
        /// </summary>
        public enum ExitType
        {
            Success = 0,
            Cancelled,
            Duplicate,
            NoTarget,
            InvalidInvocation
        }

        #region Fields
        private string winTitle;
        private ViewModelBase currentViewModel;

        /// <summary>
        /// Wrapper over the engine and bundle variables; every install folder, version, tag and
        /// action call goes through it.
        /// </summary>
        private BootstrapperApplicationModel model;
        /// <summary>
        /// True from Install or Uninstall until ApplyComplete, or until a cancelled PlanComplete;
        /// WarnAndClose reads it to choose between flagging a cancel and closing.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Related bundles found during detection, each tagged Product or Patch; DetectComplete and
        /// PlanRelatedBundle both read it, so it must be filled before either runs.
        /// </summary>
        private List<Product> detectedProducts;
        /// <summary>
        /// Null means no error so far; AddErrorMsg joins later messages with new lines, and
        /// ApplyComplete treats any non-null value as failure even when the status is 0.
        /// </summary>
        private string errorMsg;
        /// <summary>
        /// Set only by WarnAndClose while busy; it stays set, so every later plan or package
        /// callback cancels again.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Makes sure "cancelled by user" is added to errorMsg once, however many callbacks check
        /// the cancel state.
        /// </summary>
        private bool cancelAcked;
        /// <summary>
        /// Product code of the installed bundle that a patch targets, taken from the Dependent
        /// relation in DetectRelatedBundle; it names the Uninstall registry subkey whose
        /// DisplayVersion gets rewritten.
        /// </summary>
        private string patchTargetId;
        #endregion

        #region Properties

        public string WinTitle
        {
            get { return winTitle; }
            set 
            { 
                winTitle = value;
                OnPropertyChanged(() => WinTitle);
            }
        }

        public ViewModelBase CurrentViewModel
        {
            get { return currentViewModel; }
            set 
            { 
                currentViewModel = value;
                OnPropertyChanged(() => CurrentViewModel);
            }
        }

        /// <summary>
        /// Not stored here: it reads and writes through the model each time, so pages and
        /// GetUpdUsbDriverProgPath always see the current value.
        /// </summary>
        public string InstallFolder
        {
            get { return model.GetInstallFolder(); }
            set { model.SetInstallFolder(value); }
        }
        #endregion

        public MainViewModel(BootstrapperApplicationModel model, bool uninstalling)
        {
            this.model = model;
            // The resource name is the root namespace segment plus the background path with
            // backslashes turned to dots. For example, DorreRel.ViewModels and Images\bg.png give
            // DorreRel.Images.bg.png.
            string bgImageName = GetType().Namespace;
            bgImageName = bgImageName.Substring(0, bgImageName.IndexOf(".") + 1) 
                                           + model.GetBackgroundSource().Replace("\\", ".");
            // The stream comes from the assembly's embedded resources; if the computed name does
            // not match a resource, GetManifestResourceStream returns null.
            BackgroundImage = new BitmapImage();
            BackgroundImage.BeginInit();
            BackgroundImage.StreamSource = Assembly.GetExecutingAssembly().GetManifestResourceStream(bgImageName);
            BackgroundImage.EndInit();

            detectedProducts = new List<Product>();
            // Install here may later become Upgrade in DetectComplete, once related bundles are
            // known.
            CurrentPackageAction = uninstalling ? PackageAction.Uninstall : PackageAction.Install; 
            // A non-empty bundle tag marks a patch bundle; for a patch the tag holds the target
            // product version, parsed later with new Version.
            CurrentPackageType = model.GetBundleTag().Length > 0 ? PackageType.Patch : PackageType.Product;
            
            busy = false;
            CancelCommand = new DelegateCommand(() => WarnAndClose());
            // Registered last, after detectedProducts, the action and the type are set, because
            // the event handlers read them.
            this.model.InitEventHandler(this);
        }

        public string GetProductName()
        {
            return model.GetBundleName();
        }

        public string GetLicenseFileName()
        {
            return model.GetLicenseFileName();
        }

        public string GetReleaseFileName()
        {
            return model.GetReleaseFileName();
        }

        /// <summary>
        /// Path.Combine returns the second part unchanged when it is rooted, so a rooted command
        /// path from the model ignores the install folder.
        /// </summary>
        public string GetUpdUsbDriverProgPath()
        {
            return Path.Combine(InstallFolder, model.GetUpdUsbDriverCmd());
        }

        public string GetBundleUpgradeCode()
        {
            return model.GetBundleUpgradeCode();
        }

        public System.Windows.Forms.IWin32Window GetWindow()
        {
            return model.Window;
        }

        public BitmapImage BackgroundImage
        {
            get;
            private set;
        }

        public Product UninstallingProduct
        {
            get;
            set;
        }

        public PackageAction CurrentPackageAction
        {
            get;
            private set;
        }

        public PackageType CurrentPackageType
        {
            get;
            set;
        }

        /// <summary>
        /// Changing Busy re-queries CanExecute on each action command of the current page, so their
        /// buttons enable or disable to match.
        /// </summary>
        public bool Busy
        {
            get { return busy; }
            set 
            { 
                busy = value;
                // Runs through model.InvokeAction rather than inline, since Busy is set both from
                // UI commands and from engine callbacks such as ApplyComplete.
                model.InvokeAction(new Action(() =>
                {
                    if (CurrentViewModel != null)
                    {
                        ICommand[] commands = CurrentViewModel.GetActionCommands();
                        if (commands != null)
                        {
                            foreach(ICommand c in commands)
                            {
                                DelegateCommand command = (DelegateCommand)c;
                                if(command != null)
                                    command.OnCanExecuteChanged();
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Busy is set before planning so that a cancel raised during plan or apply is caught as a
        /// flag rather than closing the window.
        /// </summary>
        public void Install()
        {
            Busy = true;
            model.PlanAction(LaunchAction.Install);
        }

        public void Uninstall()
        {
            Busy = true;
            model.PlanAction(LaunchAction.Uninstall);
        }
        
        public DelegateCommand CancelCommand
        { 
            get;
            private set; 
        }

        /// <summary>
        /// Stores the code in model.FinalResult before shutdown, so the shutdown reads the right
        /// exit code.
        /// </summary>
        public void Close(int exitCode)
        {
            model.FinalResult = exitCode;
            model.InvokeShutdown();
        }
        
        /// <summary>
        /// Bound to CancelCommand and so to the window's cancel control.
        /// </summary>
        public void WarnAndClose()
        {
            // While the engine runs, closing at once is not possible; the flag is picked up by
            // PlanComplete or by the next ExecutePackageBegin or ExecutePackageComplete.
            if(Busy)
            {
                cancelled = true;
                return;
            }

            // On the end page the run is already over, so the quit prompt is skipped; ||
            // short-circuits, so the message box shows only on the other pages.
            if (CurrentViewModel is EndViewModel || 
                MessageBox.Show(GetWindow(), "Are you sure you want to quit?", "Cancel", 
                    MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                Close((int)ExitType.Cancelled);
            }
        }
       
        #region Private Methods

        /// <summary>
        /// First message: "" plus msg gives just msg; later: "a" then "b" gives "a" + NewLine +
        /// "b".
        /// </summary>
        private void AddErrorMsg(string msg)
        {
            errorMsg = (errorMsg == null ? "" : errorMsg + Environment.NewLine) + msg;
        }

        /// <summary>
        /// Returns the flag unchanged, but as a side effect makes sure the cancel message is in
        /// errorMsg, which keeps ApplyComplete off its success path.
        /// </summary>
        private bool CheckCancelState()
        {
            if (cancelled )
            {
                if(!cancelAcked)
                    AddErrorMsg("cancelled by user");
                cancelAcked = true;
            }

            return cancelled;
        }

        /// <summary>
        /// Removes the install folder of the product being replaced or uninstalled, then the
        /// same-named folder under the common application data root; each deletion ignores its own
        /// failure, so a missing folder is not an error.
        /// </summary>
        private void DeleteUninstalledFolders()
        {
            if (UninstallingProduct != null)
            {
                string locationDir = UninstallingProduct.Location;
                try
                {
                    Directory.Delete(locationDir, true);
                }
                catch (Exception)
                {
                }

                // The data folder mirrors the last two path parts of the install location under
                // the common application data folder.
                string dataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                try
                {
                    // A trailing separator makes GetFileName return "", so the parent is taken
                    // instead; for C:\Apps\Group\Tool\ delDirectory is C:\Apps\Group\Tool, lastDir
                    // is Group and dataDir becomes <CommonApplicationData>\Group\Tool.
                    string delDirectory = Path.GetFileName(locationDir).Equals("") ? 
                            Path.GetDirectoryName(locationDir) : locationDir;
                    string lastDir = Path.GetFileName(Path.GetDirectoryName(delDirectory));
                    dataDir = Path.Combine(Path.Combine(dataDir, lastDir), Path.GetFileName(delDirectory));
                    Directory.Delete(dataDir, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Rewrites DisplayVersion, the version shown in the Windows installed-programs list, for
        /// the product a patch targets; a missing key or any failure, such as no write access,
        /// leaves it unchanged.
        /// </summary>
        private void UpdatePatchTargetVersion(Version targetVer)
        {
            try
            {
                // Opened writable under HKLM; the value is rewritten only when the key exists.
                string subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + patchTargetId;
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(subKey, true))
                {
                    if (rk != null)
                        rk.SetValue("DisplayVersion", targetVer.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
            
        #region IBootStrapperEventHandler  Members

        public void ApplyBegin(object sender, ApplyBeginEventArgs args)
        {
        }

        /// <summary>
        /// Final engine callback of a run: it clears Busy, settles the error text, writes
        /// post-install state on success, and then closes in quiet mode or shows the next page.
        /// </summary>
        public void ApplyComplete(object sender, ApplyCompleteEventArgs args)
        {
            Busy = false;
            // The status becomes a message only when nothing more specific was recorded and the
            // user did not cancel; Win32Exception supplies the system text for the code.
            if (!CheckCancelState() && args.Status != 0 && errorMsg == null)
            {
                errorMsg =  "error code: " + args.Status +
                                ", message: " + new Win32Exception(args.Status).Message;
            }
            // Install and Upgrade share this branch; Uninstall and anything else fall to the else
            // branch below.
            if (CurrentPackageAction == PackageAction.Install || CurrentPackageAction == PackageAction.Upgrade)
            {
                if (args.Status == 0 && errorMsg == null)
                {
                    // A patch writes no launcher file; instead it stamps the target product's
                    // registry version.
                    if (CurrentPackageType == PackageType.Patch)
                    {
                        Version bundleVersion = model.GetBundleVersion();
                        Version tagVersion = new Version(model.GetBundleTag());
                        Version targetVer = new Version(tagVersion.Major, tagVersion.Minor, bundleVersion.Build, bundleVersion.Revision);
                        UpdatePatchTargetVersion(targetVer);
                    }
                    else
                    {
                        try
                        {
                            // Creates or overwrites <install folder>\<release base name>.lax; a
                            // failure only warns the user, and the run still counts as successful.
                            using (StreamWriter sw = new StreamWriter(Path.Combine(model.GetInstallFolder(), model.GetReleaseBaseName() + ".lax")))
                            {
                                // Each backslash in the path is doubled: C:\jre\bin\java.exe is
                                // written as C:\\jre\\bin\\java.exe.
                                sw.WriteLine(@"lax.nl.current.vm=" + model.GetJvmProgramPath().Replace("\\", "\\\\"));
                                sw.WriteLine();
                                sw.WriteLine(@"lax.class.path=" + model.GetJvmLibraryPaths());
                                sw.WriteLine();
                                sw.WriteLine(@"lax.main.class=" + model.GetAppMainClass());
                                sw.WriteLine();
                                sw.WriteLine(@"lax.nl.java.option.additional=" +
                                             @"-Xmx768m -Xss640k -Dsun.awt.keepWorkingSetOnMinimize=true -Dsun.java2d.d3d=false");
                            }
                        }
                        catch (Exception) 
                        {
                            MessageBox.Show("Error creating launcher config file. Application may not run correctly.");
                        }
                    }
                    if (model.Quiet)
                    {
                        Close((int)ExitType.Success);
                    }
                    else
                    {
                        // On an upgrade UninstallingProduct was set in DetectComplete, so this
                        // clears out the replaced version's folders; on a fresh install it is null
                        // and nothing is deleted.
                        DeleteUninstalledFolders(); 
                        // Release notes come before the install end page, which is shown only when
                        // the notes page has none.
                        ReleaseNotesViewModel releaseNotesViewModel = ReleaseNotesViewModel.GetInstance(this);
                        if (releaseNotesViewModel.NotesAvailable)
                        {
                            CurrentViewModel = releaseNotesViewModel;
                        }
                        else
                        {
                            CurrentViewModel = InstallEndViewModel.GetInstance(this);
                        }
                    }
                }
                else
                {
                    // Quiet failures exit with the engine status itself, not an ExitType value.
                    if (model.Quiet)
                    {
                       Close(args.Status);
                    }
                    else
                    {
                       CurrentViewModel = EndViewModel.GetInstance(this, true, errorMsg, args.Status);
                    }
                }
            }
            else
            {
                // Cleanup runs only on a successful uninstall; a failed one leaves the registry
                // and folders as they were.
                if (CurrentPackageAction == PackageAction.Uninstall && args.Status == 0)
                {
                    if (CurrentPackageType == PackageType.Patch)
                    {
                        // Sets the target product's DisplayVersion back to the version in the tag,
                        // undoing the stamp made at patch install.
                        UpdatePatchTargetVersion(new Version(model.GetBundleTag()));
                    }
                    DeleteUninstalledFolders();
                }
                if (model.Quiet)
                    Close(args.Status);
                else
                    CurrentViewModel = EndViewModel.GetInstance(this, true, errorMsg, args.Status);
            }
        }

        /// <summary>
        /// This and the two progress handlers below only forward engine values to the progress
        /// page.
        /// </summary>
        public void ApplyPhaseCount(object sender, ApplyPhaseCountArgs args)
        {
            ProgressViewModel.GetInstance(this).PhaseCount = args.PhaseCount;
        }

        public void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs args)
        {
        }

        public void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs args)
        {
        }

        public void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs args)
        {
            ProgressViewModel.GetInstance(this).SetCacheProgress(args.OverallPercentage); 
        }

        public void CacheBegin(object sender, CacheBeginEventArgs args)
        {
        }

        public void CacheComplete(object sender, CacheCompleteEventArgs args)
        {
        }

        public void CachePackageBegin(object sender, CachePackageBeginEventArgs args)
        {
        }

        /// <summary>
        /// Records the failure without cancelling; the run goes on, but the recorded message makes
        /// ApplyComplete report failure.
        /// </summary>
        public void CachePackageComplete(object sender, CachePackageCompleteEventArgs args)
        {
            if (args.Status != 0)
            {
                AddErrorMsg("cannot resolve package " + args.PackageId);
            }
        }

        public void CacheVerifyBegin(object sender, CacheVerifyBeginEventArgs args)
        {
        }

        /// <summary>
        /// Same handling as a cache failure: the message is kept and the run is judged at
        /// ApplyComplete.
        /// </summary>
        public void CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs args)
        {
            if (args.Status != 0)
            {
                AddErrorMsg("cannot verify package " + args.PackageId);
            }
        }

        public void DetectBegin(object sender, DetectBeginEventArgs args)
        {
        }

        public void DetectCompatiblePackage(object sender, DetectCompatiblePackageEventArgs args)
        {
        }

        /// <summary>
        /// Runs once detection ends and decides what the user may do: block, plan at once in quiet
        /// mode, or show the first page.
        /// </summary>
        public void DetectComplete(object sender, DetectCompleteEventArgs args)
        {
            bool isExact;
            if (CurrentPackageAction == PackageAction.Install)
            {
                // Any related bundle, whether product or patch, turns the install into an upgrade.
                CurrentPackageAction = detectedProducts.Count > 0 ? PackageAction.Upgrade : PackageAction.Install;

                Version currentVersion = model.GetBundleVersion();
                // Exact means this bundle is already installed, or a related bundle of the same
                // type has the same version.
                isExact = model.IsBundleInstalled() || detectedProducts.Exists((Product p) => 
                    (p.PackageType == CurrentPackageType && p.Version.Equals(model.GetBundleVersion())));
                if (isExact || detectedProducts.Exists((Product p) => (p.PackageType == CurrentPackageType 
                                   && p.Version.CompareTo(currentVersion) > 0))) 
                {
                    if (model.Quiet)
                    {
                        Close((int)ExitType.Duplicate);
                    }
                    else if (isExact)
                    {
                        CurrentViewModel = EndViewModel.GetInstance(this, false, 
                                    (CurrentPackageType + " '" + GetProductName() + 
                                                 "' exists on the computer and cannot be installed again."), 
                                    (int)ExitType.Duplicate);
                    }
                    else
                    {
                        CurrentViewModel = EndViewModel.GetInstance(this, false, 
                                    (CurrentPackageType + " '" + GetProductName() + 
                                     "' cannot downgrade an existing product to a lower version."), 
                                    (int)ExitType.Duplicate);
                    }
                }
                else if(CurrentPackageType == PackageType.Patch && 
                         !detectedProducts.Exists(p => (p.PackageType == PackageType.Product))) 
                {
                    // Reached for a patch when no detected bundle is of Product type, meaning
                    // DetectRelatedBundle found no Dependent bundle whose version equals the tag.
                    if (model.Quiet)
                    {
                        Close((int)ExitType.NoTarget);
                    }
                    else
                    {
                        CurrentViewModel = EndViewModel.GetInstance(this, false, 
                                "Product does not exist for '" + GetProductName() + "' to patch.", (int)ExitType.NoTarget);
                    }
                }
                else if(model.Quiet)
                {
                     // Quiet mode skips every page and plans straight away; Busy is not set here.
                     model.PlanAction(LaunchAction.Install);
                }
                else
                {
                    // For a product upgrade, the installed product's folder data is looked up by
                    // version so it can be removed in PlanRelatedBundle and
                    // DeleteUninstalledFolders.
                    if (CurrentPackageType == PackageType.Product && CurrentPackageAction == PackageAction.Upgrade)
                    {
                        Product product = detectedProducts.Find(p => p.PackageType == CurrentPackageType);
                        UninstallingProduct = InstallFolderViewModel.GetInstance(this).GetProduct(product.Version);
                    }

                    CurrentViewModel = WelcomeViewModel.GetInstance(this);
                }
                // Set on every Install-mode outcome, including blocked ones; CurrentPackageAction
                // now reads Install or Upgrade.
                WinTitle = CurrentPackageAction.ToString() + " " + model.GetReleaseBaseName()
                                   + " " + CurrentPackageType + " " + model.GetBundleVersion();
            }
            else
            {
                // Uninstall mode for a bundle that is not installed is refused with
                // InvalidInvocation.
                if (!model.IsBundleInstalled())
                {
                    if (model.Quiet)
                    {
                        Close((int)ExitType.InvalidInvocation);
                    }
                    else
                    {
                        CurrentViewModel = EndViewModel.GetInstance(this, false, 
                               "Please use Add/Remove Programs on the Control Panel to remove the product.",
                               (int)ExitType.InvalidInvocation);
                    }
                }
                else if(model.Quiet)
                {
                    // Quiet uninstall plans at once with no confirmation page.
                    model.PlanAction(LaunchAction.Uninstall);
                }
                else
                {
                    // Only a product has folders to remove; for a patch UninstallingProduct stays
                    // unset.
                    if (CurrentPackageType == PackageType.Product)
                    {
                        UninstallingProduct = InstallFolderViewModel.GetInstance(this).GetProduct(model.GetBundleVersion());
                    }

                    CurrentViewModel = UninstallReadyViewModel.GetInstance(this);
                }
                WinTitle = "Uninstalling " + model.GetReleaseBaseName() + " " + 
                    CurrentPackageType + " " + model.GetBundleVersion();
            }
        }

        public void DetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs args)
        {
        }

        public void DetectMsiFeature(object sender, DetectMsiFeatureEventArgs args)
        {
        }

        public void DetectPackageBegin(object sender, DetectPackageBeginEventArgs args)
        {
        }

        public void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs args)
        {
        }

        public void DetectPriorBundle(object sender, DetectPriorBundleEventArgs args)
        {
        }

        /// <summary>
        /// Sorts each related bundle into Product or Patch, relative to this bundle's own type, or
        /// drops it as Unknown; only sorted ones go into detectedProducts.
        /// </summary>
        public void DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs args)
        {
            PackageType type = PackageType.Unknown;
            // A product bundle counts Upgrade relations as products, and Patch relations only when
            // their tag equals this bundle's version string.
            if (CurrentPackageType == PackageType.Product)
            {
                if (args.RelationType == RelationType.Upgrade)
                {
                    type = PackageType.Product;
                }
                else if (args.RelationType == RelationType.Patch && model.GetBundleVersion().ToString().Equals(args.BundleTag))
                {
                    type = PackageType.Patch;
                }
            }
            else if (CurrentPackageType == PackageType.Patch)
            {
                if (args.RelationType == RelationType.Upgrade)
                {
                    type = PackageType.Patch;
                }
                else if (args.RelationType == RelationType.Dependent && model.GetBundleTag().Equals(args.Version.ToString()))
                {
                    // Kept for UpdatePatchTargetVersion; if several bundles match, the last one
                    // wins.
                    patchTargetId = args.ProductCode;
                    type = PackageType.Product;
                }
            }

            if (type != PackageType.Unknown)
            {
                detectedProducts.Add(new Product
                {
                    Version = args.Version,
                    BundleId = args.ProductCode,
                    PackageType = type
                });
            }
        }

        public void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs args)
        {
        }

        public void DetectTargetMsiPackage(object sender, DetectTargetMsiPackageEventArgs args)
        {
        }

        public void DetectUpdate(object sender, DetectUpdateEventArgs args)
        {
        }

        public void DetectUpdateBegin(object sender, DetectUpdateBeginEventArgs args)
        {
        }

        public void DetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs args)
        {
        }

        public void Elevate(object sender, ElevateEventArgs args)
        {
        }

        public void Error(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs args)
        {
        }

        public void ExecuteBegin(object sender, ExecuteBeginEventArgs args)
        {
        }

        public void ExecuteComplete(object sender, ExecuteCompleteEventArgs args)
        {
        }

        public void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs args)
        {
        }

        public void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs args)
        {
        }

        /// <summary>
        /// Maps the engine package id to a short label for the progress page, then honours a
        /// pending cancel before the package runs.
        /// </summary>
        public void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs args)
        {
            string packageId = args.PackageId;
            string idLower = packageId.ToLower();
            // Tested in order on the lower-cased id, so an id that contains both "main" and "help"
            // shows as Main.
            if (idLower.Contains("main"))
            {
                packageId = "Main";
            }
            else if (idLower.Contains("help"))
            {
                packageId = "Help";
            }
            else if (idLower.Contains("jvm"))
            {
                packageId = "Java Runtime";
            }
            else if (idLower.StartsWith("{"))
            {
                // Ids starting with a brace, such as a related bundle's code, read "removal of
                // package"; any other id is shown as it is.
                packageId = "removal of";
            }

            ProgressViewModel.GetInstance(this).TargetString = packageId + " package";

            // Setting Result to Cancel stops the engine before this package runs, and the run then
            // ends in ApplyComplete.
            if (CheckCancelState())
            {
                args.Result = Result.Cancel;
            }
        }

        /// <summary>
        /// A cancel is reported instead of a package failure, so errorMsg gets only the cancel
        /// message.
        /// </summary>
        public void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs args)
        {
            if (CheckCancelState())
            {
                args.Result = Result.Cancel;
            }
            else if (args.Status != 0)
            {
                AddErrorMsg("cannot execute package " + args.PackageId );
            }
        }

        public void ExecutePatchTarget(object sender, ExecutePatchTargetEventArgs args)
        {
        }

        public void ExecuteProgress(object sender, ExecuteProgressEventArgs args)
        {
            ProgressViewModel.GetInstance(this).SetExecuteProgress(args.OverallPercentage);
        }

        public void LaunchApprovedExeBegin(object sender, LaunchApprovedExeBeginArgs args)
        {
        }

        public void LaunchApprovedExeComplete(object sender, LaunchApprovedExeCompleteArgs args)
        {
        }

        public void PlanBegin(object sender, PlanBeginEventArgs args)
        {
        }

        public void PlanCompatiblePackage(object sender, PlanCompatiblePackageEventArgs args)
        {
        }

        /// <summary>
        /// The point where a cancel made during planning is honoured: the engine never applies, and
        /// the cancelled end page is shown directly.
        /// </summary>
        public void PlanComplete(object sender, PlanCompleteEventArgs args)
        {
            if (CheckCancelState())
            {
                Busy = false;
                CurrentViewModel = EndViewModel.GetInstance(this, true, errorMsg, (int)ExitType.Cancelled);
            }
            else
            {
                model.ApplyAction();
            }
        }

        public void PlanMsiFeature(object sender, PlanMsiFeatureEventArgs args)
        {
        }

        public void PlanPackageBegin(object sender, PlanPackageBeginEventArgs args)
        {
        }

        public void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs args)
        {
        }

        /// <summary>
        /// On install or upgrade, the detected related bundles and the product being replaced are
        /// removed, and the rest are left alone; a patch removes only the patches it replaces and
        /// keeps the product it patches. &amp;&amp; binds tighter than ||, so the
        /// UninstallingProduct test stands alone. On uninstall, only a product removes its detected
        /// relations; a patch removes none.
        /// </summary>
        public void PlanRelatedBundle(object sender, PlanRelatedBundleEventArgs args)
        {
            if (CurrentPackageAction == PackageAction.Install || CurrentPackageAction == PackageAction.Upgrade)
            {
                // Null for a fresh install or a patch, since only a product upgrade sets
                // UninstallingProduct.
                string uninstProductBundleId = UninstallingProduct == null ? null : UninstallingProduct.BundleId;
                
                // For a patch with detected {Product B1, Patch B2}, B1 fails both parts and is
                // left in place, while B2 is set Absent.
                if (uninstProductBundleId != null && args.BundleId.Equals(uninstProductBundleId) ||
                    detectedProducts.Exists((Product p) => p.BundleId.Equals(args.BundleId) &&
                        (CurrentPackageType == PackageType.Product || p.PackageType == PackageType.Patch)))
                {
                    args.State = RequestState.Absent;
                }
                else
                {
                    args.State = RequestState.None;
                }
            }
            else
            {
                // On a product uninstall, every related bundle found at detection is removed with
                // it.
                if(CurrentPackageType == PackageType.Product && 
                        detectedProducts.Find((Product product) => product.BundleId.Equals(args.BundleId)) != null )
                { 
                    args.State = RequestState.Absent;
                }
                else
                {
                    args.State = RequestState.None;
                }
            }
       }

        public void PlanTargetMsiPackage(object sender, PlanTargetMsiPackageEventArgs args)
        {
        }

        public void Progress(object sender, ProgressEventArgs args)
        {
        }

        public void RegisterBegin(object sender, RegisterBeginEventArgs args)
        {
        }

        public void RegisterComplete(object sender, RegisterCompleteEventArgs args)
        {
        }

        /// <summary>
        /// When a payload is not at its local path but has a download source, the engine is asked
        /// to download it; otherwise the result keeps the engine's default.
        /// </summary>
        public void ResolveSource(object sender, ResolveSourceEventArgs args)
        {
            if (!File.Exists(args.LocalSource) && !string.IsNullOrEmpty(args.DownloadSource))
            {
                args.Result = Result.Download;
            }
        }

        public void RestartRequired(object sender, RestartRequiredEventArgs args)
        {
        }

        public void Shutdown(object sender, ShutdownEventArgs args)
        {
        }

        public void Startup(object sender, StartupEventArgs args)
        {
        }

        public void SystemShutdown(object sender, SystemShutdownEventArgs args)
        {
        }

        public void UnregisterBegin(object sender, UnregisterBeginEventArgs args)
        {
        }

        public void UnregisterComplete(object sender, UnregisterCompleteEventArgs args)
        {
        }
        #endregion
    }
}
