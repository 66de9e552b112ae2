/*
 * Code-behind for a WPF user control defined by its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelteTro.About {
    public partial class AboutView : UserControl {
        public AboutView() {
            InitializeComponent();
        }
    }
}
