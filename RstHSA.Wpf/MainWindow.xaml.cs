/*
 * Code-behind of the main window: it loads the XAML and lets a handler close the information view
 * through the view model.
 */
using RstInterfaces.Main;
using System.Windows;

namespace RstHSA.Wpf
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>Puts the information notes away.</summary>
        private void CloseInformation(object sender, RoutedEventArgs e)
        {
            ((IMainViewModel)DataContext).IsInformationViewOpened = false;
        }
    }
}
