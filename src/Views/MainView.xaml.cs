using System.ComponentModel;
using System.Windows;
using DorreRel.ViewModels;

namespace DorreRel.Views
{
    /// <summary>
    /// The wizard window. Each page is shown through the template of its view model type.
    /// </summary>
    public partial class MainView : Window
    {
        public MainView(MainViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Closing from the title bar does what Cancel does, so the dispatcher loop always ends
            // through MainViewModel.Close.
            Closing += delegate (object sender, CancelEventArgs e)
            {
                e.Cancel = true;
                viewModel.CancelCommand.Execute(null);
            };
        }
    }
}
