using System;
using System.Globalization;
using System.Windows.Data;

namespace MisaVio.Wpf.Utils.Converters
{
    /// <summary>
    /// Shows an enum value by the text of its Localization key, or by its name when it has none.
    /// </summary>
    public class EnumTextConverter : IValueConverter
    {
        private readonly ResourceFetcher _resourceFetcher = new ResourceFetcher();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum member ? _resourceFetcher.TryGetEnumString(member).Value : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
