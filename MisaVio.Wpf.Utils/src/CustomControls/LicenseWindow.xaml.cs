/*
 * A license dialog that shows a localized HTML license in a browser control and closes with
 * DialogResult true only through Next, which the checkbox enables. On load it picks a culture
 * folder under Assets\Licenses beside the executable and reads the single HTML file in that
 * folder. Any failure disables the checkbox and passes the exception to an IExceptionHandler
 * resolved from the Autofac container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Autofac;
using MisaVio.Wpf.Autofac;
using RstInterfaces.Exceptions;

namespace MisaVio.Wpf.Utils.CustomControls
{
    /// <summary>
    /// Interaction logic for LicenseWindow.xaml
    /// </summary>
    public partial class LicenseWindow : Window
    {
        /// <summary>
        /// Appended directly to AppDomain BaseDirectory. Subfolders of this path are named by
        /// culture prefix.
        /// </summary>
        private const string _rootDir = @"\Assets\Licenses";

        public LicenseWindow()
        {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            NextButton.IsEnabled = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            NextButton.IsEnabled = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var license = GetLocalizedLicense();
                LicenseTextBlock.NavigateToString(license);
            }
            catch (Exception ex)
            {
                // With the checkbox disabled, Checked can never fire, so Next stays disabled and
                // only Cancel can close the window.
                LicenseCheckBox.IsEnabled = false; //force to close program
                AutofacConfiguration.Container.Resolve<IExceptionHandler>().Handle(ex);
            }
        }

        private IEnumerable<string> GetSupportedPrefixes()
        {
            // Returns the last segment of each subfolder path, e.g. ...\Licenses\de-DE gives
            // de-DE.
            return Directory.EnumerateDirectories(AppDomain.CurrentDomain.BaseDirectory + _rootDir).Select(x => x.Split(Path.DirectorySeparatorChar).Last());
        }

        private string GetLocalizedLicense()
        {
            // The prefixes are enumerated lazily, so each Contains check below scans the folder
            // again.
            var supportedPrefixes = GetSupportedPrefixes();
            var prefix = string.Empty;
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // The region comes from the current region setting rather than the UI culture, so the
            // language and the region may come from different settings.
            var region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            var languageRegion = language + "-" + region;

            // Chinese skips the support check and always uses the parent culture's IETF tag, e.g.
            // zh-Hans for zh-CN. The other cases try language-region first, then the language
            // alone, then map the Norwegian codes to "no". Otherwise the prefix stays empty.
            if (language == "zh")
            {
                prefix = CultureInfo.CurrentUICulture.Parent.IetfLanguageTag;
            }
            else if (supportedPrefixes.Contains(languageRegion))
            {
                prefix = languageRegion;
            }
            else if (supportedPrefixes.Contains(language))
            {
                prefix = language;
            }
            else if (language == "no" || language == "nb" || language == "nn")
            {
                prefix = "no";
            }

            // Single throws if the folder has no .html file or more than one. A missing folder
            // also throws. Window_Loaded catches both.
            return File.ReadAllText(Directory.EnumerateFiles(GetDirectoryToLicense(prefix), "*.html").Single(), Encoding.UTF8);
        }

        private string GetDirectoryToLicense(string prefix)
        {
            // An empty prefix falls back to the root license folder itself.
            if (string.IsNullOrEmpty(prefix)) return AppDomain.CurrentDomain.BaseDirectory + _rootDir;
            return AppDomain.CurrentDomain.BaseDirectory + @"\Assets\Licenses\" + prefix;
        }
    }
}
