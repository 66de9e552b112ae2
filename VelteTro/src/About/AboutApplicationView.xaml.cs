/*
 * WPF user control with no logic of its own; its content comes from paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelteTro.About {
    public partial class AboutApplicationView : UserControl {
        public AboutApplicationView() {
            InitializeComponent();
        }
    }
}
