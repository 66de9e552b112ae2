/*
 * Shows a hint inside TooltipBox and gives the control an accessible name drawn from the same
 * content. Setting HintContent copies it to TooltipBox and runs the text extraction, and the
 * Loaded handler repeats the extraction only when no name is set yet. Extraction walks the visual
 * tree for TextBlocks and joins their text with no separators.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MisaVio.Wpf.Utils.CustomControls
{
    public partial class InfoHintPopup : UserControl
    {
        public static readonly DependencyProperty HintContentProperty = DependencyProperty.Register(
            nameof(HintContent), typeof(object), typeof(InfoHintPopup),
            new PropertyMetadata(null, ProcessContent));

        public InfoHintPopup()
        {
            InitializeComponent();
        }

        public object HintContent
        {
            get => GetValue(HintContentProperty);
            set => SetValue(HintContentProperty, value);
        }

        private static void ProcessContent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is InfoHintPopup popup)
            {
                popup.TooltipBox.Content = popup.HintContent;
                var popupAPN = GetTextFromContent(popup.HintContent);
                AutomationProperties.SetName(popup, popupAPN);
            }
        }

        private static string GetTextFromContent(object content)
        {
            if (content == null)
            {
                return string.Empty;
            }

            if (content is DependencyObject contentDependency)
            {
                ICollection<TextBlock> textBlocks = new List<TextBlock>();
                GetAllTextBlockRecursive(contentDependency, ref textBlocks);
                var txtBuilder = new StringBuilder();
                foreach (var textBlock in textBlocks)
                {
                    txtBuilder.Append(GetTextFromTxtBlock(textBlock));
                }

                return txtBuilder.ToString();
            }

            // Non-visual content such as a plain string is named by its ToString, so a hint of
            // "Cache size" becomes exactly that name.
            return content.ToString();
        }

        /// <summary>
        /// Recursion stops at a TextBlock, so elements nested inside it are not visited separately;
        /// siblings are collected in child-index order.
        /// </summary>
        private static void GetAllTextBlockRecursive(DependencyObject obj, ref ICollection<TextBlock> allTextBlocks)
        {
            if (obj is TextBlock textBlock)
            {
                allTextBlocks.Add(textBlock);
                return;
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                GetAllTextBlockRecursive(child, ref allTextBlocks);
            }
        }

        private static string GetTextFromTxtBlock(TextBlock txtBlock)
        {
            // Only top-level Run inlines contribute. LineBreak, Span and other inline types are
            // skipped, so text inside a Bold or Hyperlink is not included.
            if (txtBlock.Inlines.Count > 0)
            {
                var txtBuilder = new StringBuilder();
                foreach (var item in txtBlock.Inlines)
                {
                    if (item is Run run)
                    {
                        txtBuilder.Append(run.Text);
                    }
                }

                return txtBuilder.ToString();
            }

            return txtBlock.Text;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting HintContent to null while it is already null fires no change callback.
            // Without this step, a control whose content was never set, or yielded empty text,
            // would have no name; any non-empty name is left alone.
            if (string.IsNullOrEmpty(AutomationProperties.GetName(this)))
            {
                var automationName = GetTextFromContent(HintContent);
                AutomationProperties.SetName(this, automationName);
            }
        }
    }
}
