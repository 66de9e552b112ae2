/*
 * Holds the label and arguments for one toast button and renders them as the "actions" XML
 * fragment of a toast payload. Both values are fixed at construction and are only escaped when the
 * fragment is rendered.
 */
using System.Text;

namespace MisaVio.Wpf.Utils
{
    public sealed class ToastAction
    {
        //***** Fields ******\\
        private readonly string _content;
        private readonly string _arguments;

        //***** Constructor ******\\
        public ToastAction(string content, string arguments)
        {
            _content = content;
            _arguments = arguments;
        }

        //***** Methods ******\\
        public sealed override string ToString()
        {
            var strBuilder = new StringBuilder();

            strBuilder.Append("<actions>");
            // Content and arguments are escaped for their single-quoted attributes.
            strBuilder.Append("<action content ='" + System.Security.SecurityElement.Escape(_content) + "' arguments ='" + System.Security.SecurityElement.Escape(_arguments) + "' activationType='protocol'/>");
            strBuilder.Append("</actions>");

            return strBuilder.ToString();
        }
    }
}
