using System.Text;

namespace MisaVio.Wpf.Utils
{
    public sealed class ToastMessage
    {
        private string _title;
        private string _content;

        public ToastMessage(string title, string content)
        {
            _title = title;
            _content = content;
        }

        /// <summary>
        /// Title and content are escaped, so XML markup characters in them stay text.
        /// </summary>
        public sealed override string ToString()
        {
            var message = new StringBuilder();
            message.Append("<text>" + System.Security.SecurityElement.Escape(_title) + "</text>");
            message.Append("<text>" + System.Security.SecurityElement.Escape(_content) + "</text>");
            return message.ToString();
        }
    }
}
