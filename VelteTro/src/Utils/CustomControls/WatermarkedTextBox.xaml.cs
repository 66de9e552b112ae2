/*
 * Text input with a watermark, an optional error message, its visibility flag and a width, all
 * exposed as dependency properties. After InitializeComponent, the constructor points the inner
 * Root element's DataContext at the control itself. The control's XAML can therefore bind to these
 * properties directly, while callers set and bind them from outside.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelteTro.Utils.CustomControls
{
    /// <summary>
    /// Interaction logic for WatermarkedTextBox.xaml
    /// </summary>
    public partial class WatermarkedTextBox : UserControl
    {
        public static readonly DependencyProperty WatermarkTextProperty =
        DependencyProperty.Register("WatermarkText",
          typeof(string),
          typeof(WatermarkedTextBox),
          new PropertyMetadata(string.Empty));

        /// <summary>
        /// Plain PropertyMetadata without BindsTwoWayByDefault, so an outside binding to Text is
        /// OneWay unless Mode=TwoWay is given.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
           DependencyProperty.Register("Text",
             typeof(string),
             typeof(WatermarkedTextBox),
             new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ErrorMessageProperty =
           DependencyProperty.Register("ErrorMessage",
             typeof(string),
             typeof(WatermarkedTextBox),
             new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsErrorVisibleProperty =
           DependencyProperty.Register("IsErrorVisible",
             typeof(bool),
             typeof(WatermarkedTextBox),
             new PropertyMetadata(false));

        /// <summary>
        /// An int with a default of 320.
        /// </summary>
        public static readonly DependencyProperty TextBoxWidthProperty =
           DependencyProperty.Register("TextBoxWidth",
             typeof(int),
             typeof(WatermarkedTextBox),
             new PropertyMetadata(320));


        public string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public bool IsErrorVisible
        {
            get { return (bool)GetValue(IsErrorVisibleProperty); }
            set { SetValue(IsErrorVisibleProperty, value); }
        }

        public int TextBoxWidth
        {
            get { return (int)GetValue(TextBoxWidthProperty); }
            set { SetValue(TextBoxWidthProperty, value); }
        }

        public WatermarkedTextBox()
        {
            InitializeComponent();
            // Set on Root rather than on the control. Inner bindings then resolve against this
            // control, while the control keeps its inherited DataContext, which outer bindings
            // such as Text="{Binding ...}" depend on.
            Root.DataContext = this;
        }
    }
}
