/*
 * Loads release notes from the data\help folder under the install folder. It does this once, when
 * the page is first requested. If reading fails, placeholder text is shown and NotesAvailable is
 * false, which the final page uses to decide whether to offer Back. Next leads to the install-end
 * page.
 */
using System;
using System.Windows.Input;
using System.IO;
using System.Text;

using DorreRel.Utilities;

namespace DorreRel.ViewModels
{
    class ReleaseNotesViewModel : ViewModelBase
    {
        private static ReleaseNotesViewModel instance;

        private string notes;
        private bool notesAvailable;

        public static ReleaseNotesViewModel GetInstance(MainViewModel model)
        {
            if (instance == null)
            {
                instance = new ReleaseNotesViewModel(model);
            }
            return instance;
        }

        public string Notes { get => notes; set => notes = value; }
        public bool NotesAvailable { get => notesAvailable; private set => notesAvailable = value; }

        private ReleaseNotesViewModel(MainViewModel model) : base (model)
        {
            // The file path is <install folder>\data\help\<release file name>, built from the
            // install folder as it stood at first construction.
            string folder = Path.Combine(model.InstallFolder, "data");
            folder = Path.Combine(folder, "help");
            string fileName = Path.Combine(folder, model.GetReleaseFileName());

            try
            {

                using (StreamReader read = new StreamReader(fileName, Encoding.Default, true))
                {
                    Notes = read.ReadToEnd();
                    NotesAvailable = true;
                }
            }
            catch (Exception)
            {
                Notes = "No release notes available.";
                NotesAvailable = false;
            }

            HeaderTitle = "Release Notes";
            FirstHeader = "Please read the release notes.";
            SecondHeader = "Click Next to continue or Cancel to exit the wizard.";

            // Back is disabled because this page has no page before it; the end page can still
            // come back here.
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
            return InstallEndViewModel.GetInstance(model);
        }

        protected override ViewModelBase GetBackViewModel(MainViewModel model)
        {
            return null;
        }
    }
}
