/*
 * Starts the desktop app. It configures logging, routes shared resource lookups through the app,
 * and merges the high-contrast or default style dictionary. It then builds the dependency
 * container and shows the main window bound to the main view model. If configuration returns no
 * container, the app shuts down without a window. The container is disposed on exit.
 */
using Autofac;
using MisaVio.Wpf.Autofac;
using MisaVio.Wpf.Utils;
using NLog;
using RstInfrastructure.AppModel;
using RstInterfaces.Base;
using RstInterfaces.Main;
using System.Windows;

namespace RstHSA.Wpf
{
    /// <summary>
    /// The desktop app: builds the container, merges the theme's brushes and shows the main window
    /// over the main view model.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LogManager.GetCurrentClassLogger().ConfigPath();
            // Assigned before the container is built, so resource lookups made while view models
            // are resolved already go through this app.
            ResourceFetcher.FindAppResource = TryFindResource;
            var style = SystemParameters.HighContrast ? StyleEnum.HighContrast : StyleEnum.Default;
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new AppModel().GetStyleDictionaryUri(style) });

            var container = AutofacConfiguration.Configure(ShowFatalMessage);
            if (container == null)
            {
                Shutdown();
                return;
            }
            MainWindow = new MainWindow { DataContext = container.Resolve<IMainViewModel>() };
            MainWindow.Show();
        }

        /// <summary>A critical error: its message, then the app closes.</summary>
        private void ShowFatalMessage(object sender, (string Caption, string Text) message)
        {
            // The callback may come from any thread. Invoke runs the message box and the shutdown
            // on the UI thread and blocks the caller until the box is closed.
            Dispatcher.Invoke(() =>
            {
                MessageBox.Show(message.Text, message.Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
            });
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The conditional call allows for the container being null at exit.
            AutofacConfiguration.Container?.Dispose();
            base.OnExit(e);
        }
    }
}
