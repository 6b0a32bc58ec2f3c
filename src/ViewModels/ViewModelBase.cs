/*
 * Base class for the installer's pages. Each page supplies its commands and the pages before and
 * after it, and shares the main view model's background image and cancel command.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using DorreRel.Utilities;

namespace DorreRel.ViewModels {

    public abstract class ViewModelBase : PropertyHandler {
        public abstract ICommand[] GetActionCommands();
        protected abstract ViewModelBase GetNextViewModel(MainViewModel model);
        protected abstract ViewModelBase GetBackViewModel(MainViewModel model);

        /// <summary>
        /// These plain properties don't raise PropertyChanged, so a change made after binding
        /// reaches the view only through OnPropertyChanged.
        /// </summary>
        public string HeaderTitle { get; set; }
        public string FirstHeader { get; set; }
        public string SecondHeader { get; set; }
        public ImageSource BackgroundImage { get; private set; }
        public bool BackEnabled { get; set; }
        public string NextLabel { get; set; }
        public bool NextEnabled { get; set; }
        public bool CancelEnabled { get; set; }

        public ICommand BackCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        protected ViewModelBase(MainViewModel model) {
            this.BackgroundImage = model.BackgroundImage;
            this.CancelCommand = model.CancelCommand;
        }

        /// <summary>
        /// The command switches to the page from viewModelGetter first, then runs action. Either
        /// may be null, and an omitted action or condition is null.
        /// </summary>
        protected DelegateCommand CreateCommand(MainViewModel model, ViewModelGetter viewModelGetter, Action action = null
            , Func<bool> condition = null) {
            // The command does nothing if condition returns false, and CanExecute is false while
            // the main view model is busy. Bound buttons re-check that state only when
            // OnCanExecuteChanged is raised.
            return new DelegateCommand(() => {
                if (condition == null || condition()) {
                    if (viewModelGetter != null) {
                        model.CurrentViewModel = viewModelGetter(model);
                    }
                    if (action != null) {
                        action();
                    }
                }
            }, () => !model.Busy);
        }


        /// <summary>
        /// Matches the GetNextViewModel and GetBackViewModel signatures, so those methods can be
        /// passed to CreateCommand directly.
        /// </summary>
        protected delegate ViewModelBase ViewModelGetter(MainViewModel model);
    }

}
