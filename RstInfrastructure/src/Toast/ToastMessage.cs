/*
 * Renders a toast's title and body as two <text> elements for the ToastGeneric binding. XElement
 * escapes the strings, so markup characters in either value become entities rather than live XML.
 */
using System.Text;
using System.Xml.Linq;

namespace RstInfrastructure.Toast
{
    public sealed class ToastMessage
    {
        #region Private variables

        private string _title;
        private string _content;

        #endregion

        #region C'tors
        public ToastMessage(string title, string content)
        {
            _title = title;
            _content = content;
        }
        #endregion

        #region Overrides of Object
        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            // For example, the title "A<B" renders as <text>A&lt;B</text>, and a null value yields
            // an empty <text />.
            var titleElement = new XElement("text", _title);
            var messageElement = new XElement("text", _content);

            // Append calls XElement.ToString to emit each element's XML. The title element must
            // come first because the first text element is shown as the title.
            stringBuilder.Append(titleElement);
            stringBuilder.Append(messageElement);

            return stringBuilder.ToString();
        }
        #endregion
    }
}
