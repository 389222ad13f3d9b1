using MethodicsCalculator.View;
using MethodicsCalculator.ViewModel;
using System.Windows;

namespace MethodicsCalculator
{
    /// <summary>
    /// Opens the main window with the main view and its view model
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The window is built in code, so DataContext is set before the view's Loaded handler
            // reads it and builds its tables.
            new Window()
            {
                Title = MethodicsCalculator.Properties.Resources.TitleText,
                WindowState = WindowState.Maximized,
                Content = new viewMain() { DataContext = new vmMain() }
            }.Show();
        }
    }
}
