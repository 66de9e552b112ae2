namespace RstInfrastructure.Toast
{
    /// <summary>
    /// Renders an image element that replaces the app logo on the toast.
    /// </summary>
    public sealed class ToastImage
    {
        #region Private variables
        private const string PLACEMENT = "appLogoOverride";
        #endregion

        #region Private variables
        private readonly string _imagePath;
        #endregion

        #region C'tors
        public ToastImage(string imagePath)
        {
            _imagePath = imagePath;
        }
        #endregion

        #region Overrides of Object
        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // The path is not escaped; it is expected to be a plain relative asset path without
            // quotes.
            return $"<image src='{_imagePath}' placement='{PLACEMENT}'/>";
        }
        #endregion
    }
}
