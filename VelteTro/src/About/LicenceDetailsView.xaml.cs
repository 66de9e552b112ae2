/*
 * WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelteTro.About {
    public partial class LicenceDetailsView : UserControl {
        public LicenceDetailsView() {
            InitializeComponent();
        }
    }
}
