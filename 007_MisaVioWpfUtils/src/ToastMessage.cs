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
        /// Title and content are inserted raw, so XML markup characters in them change or break the
        /// toast document.
        /// </summary>
        public sealed override string ToString()
        {
            var message = new StringBuilder();
            message.Append("<text>" + _title + "</text>");
            message.Append("<text>" + _content + "</text>");
            return message.ToString();
        }
    }
}
