/*
 * Shows arbitrary hint content in TooltipBox and gives the control a UI Automation name made of
 * plain text taken from that content. Each change of HintContent updates both the displayed
 * content and the name. On Loaded, the name is filled in only if it is still empty.
 * GetTextFromContent turns the content into text: it walks the content's visual tree to collect
 * TextBlocks, then reads each block through GetTextFromTxtBlock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace VelteTro.Utils.CustomControls
{
    /// <summary>
    /// Interaction logic for InfoHintPopup.xaml
    /// </summary>
    public partial class InfoHintPopup : UserControl
    {
        public InfoHintPopup()
        {
            InitializeComponent();
        }

        public object HintContent
        {
            get { return GetValue(HintContentProperty); }
            set { SetValue(HintContentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HintContent.
        public static readonly DependencyProperty HintContentProperty =
            DependencyProperty.Register("HintContent", typeof(object), typeof(InfoHintPopup), new PropertyMetadata(null, new PropertyChangedCallback(ProcessContent)));



        /// <summary>
        /// Change callback for HintContent. It overwrites the automation name on every change,
        /// replacing any name set earlier, including one set in markup.
        /// </summary>
        private static void ProcessContent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var hintPopup = d as InfoHintPopup;
            if (hintPopup != null)
            {
                hintPopup.TooltipBox.Content = hintPopup.HintContent;
                string contentText = GetTextFromContent(hintPopup.HintContent);
                AutomationProperties.SetName(hintPopup, contentText);
            }
        }

        /// <summary>
        /// Null gives an empty string. A DependencyObject gives the joined text of every TextBlock
        /// in its visual tree. Any other value gives its ToString, so a plain string hint comes
        /// back unchanged.
        /// </summary>
        private static string GetTextFromContent(object content)
        {
            if (content == null) { return string.Empty; }

            var contentAsDObject = content as DependencyObject;

            if (contentAsDObject != null)
            {
                ICollection<TextBlock> allTextBlocks = new List<TextBlock>();
                GetAllTextBlockRecursive(contentAsDObject, ref allTextBlocks);
                StringBuilder combinedText = new StringBuilder();
                foreach (TextBlock txtBlock in allTextBlocks)
                {
                    // Texts are joined with no separator, so blocks "Save" and "now" give
                    // "Savenow".
                    combinedText.Append(GetTextFromTxtBlock(txtBlock));
                }
                return combinedText.ToString();
            }

            return content.ToString();
        }

        /// <summary>
        /// Depth-first walk in child order. A TextBlock is collected and its own children are not
        /// visited. Only elements already in the visual tree are reached, so content that is not
        /// yet built can yield no TextBlocks.
        /// </summary>
        private static void GetAllTextBlockRecursive(DependencyObject obj, ref ICollection<TextBlock> allTextBlocks)
        {
            var textblock = obj as TextBlock;
            if (textblock != null)
            {
                allTextBlocks.Add(textblock);
                return;
            }

            var count = VisualTreeHelper.GetChildrenCount(obj);

            for (int i = 0; i < count; i++)
            {
                var temp = VisualTreeHelper.GetChild(obj, i);
                GetAllTextBlockRecursive(temp, ref allTextBlocks);
            }
        }

        private static string GetTextFromTxtBlock(TextBlock txtBlock)
        {
            // When Inlines exist, only Run elements are read, and other inline kinds such as
            // LineBreak add nothing. Otherwise the block's Text is used.
            if (txtBlock.Inlines.Count > 0)
            {
                StringBuilder combinedText = new StringBuilder();
                foreach (Inline inline in txtBlock.Inlines)
                {
                    var run = inline as Run;
                    if (run != null)
                    {
                        combinedText.Append(run.Text);
                    }
                }
                return combinedText.ToString();
            }
            return txtBlock.Text;
        }

        /// <summary>
        /// Fallback for names that are still empty. It covers an earlier empty result, which can be
        /// recomputed once the content's visual tree exists. A name already set by ProcessContent
        /// or by markup is kept.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var existingAutomationName = AutomationProperties.GetName(this);
            if (string.IsNullOrEmpty(existingAutomationName))
            {
                string contentText = GetTextFromContent(HintContent);
                AutomationProperties.SetName(this, contentText);
            }
        }
    }
}
