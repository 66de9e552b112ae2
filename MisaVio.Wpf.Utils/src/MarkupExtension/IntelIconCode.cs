/*
 * Supplies the glyph string for an icon font by using the enum value as a Unicode code point.
 */
using RstInterfaces.Utils;
using System;
using System.Windows.Markup;

namespace MisaVio.Wpf.Utils.MarkupExtension
{
    [MarkupExtensionReturnType(typeof(string))]
    public class IntelIconCode: System.Windows.Markup.MarkupExtension
    {
        public IntelIcon Icon { get; set; }

        public static string GetValue(IntelIcon icon)
        {
            // Values above 0xFFFF become a surrogate pair, and invalid code points throw
            // ArgumentOutOfRangeException.
            return char.ConvertFromUtf32((int)icon);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return char.ConvertFromUtf32((int)Icon);
        }
    }
}
