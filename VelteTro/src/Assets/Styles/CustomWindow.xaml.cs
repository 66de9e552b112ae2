/*
 * Code-behind for a resource dictionary whose caption buttons and title grid act on the Window
 * found in their DataContext. Each handler pattern-matches the sender and its DataContext, and
 * does nothing if either match fails. Maximize also swaps the template of the button's content
 * between restore and maximize glyphs taken from application resources.
 */
using System.Windows;
namespace VelteTro.Assets.Styles
{
    public partial class CustomWindow : ResourceDictionary
    {
        public CustomWindow()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button && button.DataContext is Window window)
                window.Close();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button && button.DataContext is Window window)
                window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Runs only when the button's Content is a ContentControl, and switches only between
        /// Normal and Maximized, so a Minimized window is left as it is.
        /// </summary>
        private void Maximize_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button &&
                button.DataContext is Window window &&
                button.Content is System.Windows.Controls.ContentControl content)
            {
                switch (window.WindowState)
                {
                    case WindowState.Normal:

                        // Limits height to the primary screen's maximized height, set before the
                        // state change so it applies to the maximized size.
                        window.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                        window.WindowState = WindowState.Maximized;
                        // If the key is missing, TryFindResource returns null and the template is
                        // cleared.
                        content.Template = (System.Windows.Controls.ControlTemplate)Application.Current.TryFindResource("RestoreButtonContent");
                        break;

                    case WindowState.Maximized:
                        window.WindowState = WindowState.Normal;
                        content.Template = (System.Windows.Controls.ControlTemplate)Application.Current.TryFindResource("MaximizeButtonContent");
                        break;
                }
            }
        }

        /// <summary>
        /// DragMove moves the window with the mouse until the button is released.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is Window window)
                window.DragMove();
        }
    }
}
