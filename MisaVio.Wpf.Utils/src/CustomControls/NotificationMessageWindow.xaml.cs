/*
 * Shows a notification message window that closes on OK, opens the Windows notification settings
 * page, and can be dragged by a left click on a grid whose DataContext is a window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;

namespace MisaVio.Wpf.Utils.CustomControls
{
    public partial class NotificationMessageWindow : Window
    {       
        public NotificationMessageWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Notifications_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from launching the settings page is swallowed, so the window stays
            // open and nothing is reported.
            try
            {
                Process.Start("ms-settings:notifications");
            }
            catch { }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so other buttons must return
            // here.
            if (e.ChangedButton != MouseButton.Left)
                return;
            if (sender is FrameworkElement element)
            {
                // The window to move comes from the grid's DataContext; if that isn't a Window,
                // nothing moves.
                if (element.DataContext is Window window)
                {
                    window.DragMove();
                }
            }
        }
    }
}
