/*
 * Drives the progress page shown while a package action runs. Overall percent is the average of a
 * cache phase and an execute phase. A single shared instance is reused for install and uninstall.
 * It offers no action commands and has no page before or after it.
 */
using System.Windows.Input;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    class ProgressViewModel : ViewModelBase
    {
        private static ProgressViewModel instance;

        private int progress;
        private int cacheProgress = 0;
        private int executeProgress = 0;

        private string targetStr;
        private int phaseCount;

        public static ProgressViewModel GetInstance(MainViewModel model)
        {
            // Uses the model's current action and keeps any existing target text.
            return GetInstance(model, model.CurrentPackageAction, false);
        }

        public static ProgressViewModel GetInstance(MainViewModel model, PackageAction pkgAction, bool clearTarget)
        {
            if (instance == null)
            {
                // The header is fixed from the action passed on first creation: Install gives
                // "Installing" and Uninstall gives "Uninstalling". Later calls do not change it.
                instance = new ProgressViewModel(model, pkgAction);
            }
            if (clearTarget)
            {
                instance.TargetString = "";
            }
            return instance;
        }

        /// <summary>
        /// Must be set to a non-zero value before any progress update, because both setters divide
        /// by it.
        /// </summary>
        public int PhaseCount { get => phaseCount; set => phaseCount = value; }

        public int PercProgress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                OnPropertyChanged(() => PercProgress);
            }
        }
        public string TargetString
        {
            get
            {
                return targetStr;
            }
            set
            {
                targetStr = value;
                OnPropertyChanged(() => TargetString);
            }
        }

        private ProgressViewModel(MainViewModel model, PackageAction pkgAction) : base(model)
        {
            HeaderTitle = pkgAction + "ing";
            FirstHeader = "Please wait while the Setup Wizard is working.";

            BackEnabled = false;
            NextLabel = "Next";
            NextEnabled = false;
            CancelEnabled = true;
        }

        public override ICommand[] GetActionCommands()
        {
            return null;
        }

        public void SetCacheProgress(int progress)
        {
            cacheProgress = progress;
            // This uses integer division over the phases. For example, with PhaseCount 2, cache
            // 100 and execute 40, the result is 140 / 2 = 70.
            PercProgress = (cacheProgress + executeProgress) / PhaseCount;
        }
        public void SetExecuteProgress(int progress)
        {
            executeProgress = progress;
            PercProgress = (cacheProgress + executeProgress) / PhaseCount;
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
