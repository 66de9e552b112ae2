/*
 * Renders an image element that replaces the toast's app logo, with the path placed as given in
 * the single-quoted src attribute.
 */
namespace MisaVio.Wpf.Utils
{
    public sealed class ToastImage
    {
        private const string PLACEMENT = "appLogoOverride";
        private readonly string _imagePath;

        public ToastImage(string imagePath)
        {
            this._imagePath = imagePath;
        }

        public sealed override string ToString()
        {
            return $"<image src='{_imagePath}' placement='{PLACEMENT}'/>";
        }
    }
}
