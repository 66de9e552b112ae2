/*
 * Renders a single toast button as the <actions> XML fragment that ToastContent appends after the
 * visual. The content and arguments are escaped so that quotes, ampersands and angle brackets
 * cannot break the attribute values. With activationType='protocol', clicking the button launches
 * the arguments as a protocol URI.
 */
using System.Security;
using System.Text;

namespace RstInfrastructure.Toast
{
    public sealed class ToastAction
    {
        #region Private variables
        private readonly string _content;
        private readonly string _arguments;
        #endregion

        #region C'tors
        public ToastAction(string content, string arguments)
        {
            _content = content;
            _arguments = arguments;
        }
        #endregion

        #region Overrides of Object
        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            var actionBuilder = new StringBuilder();
            actionBuilder.Append("<actions>");
            // SecurityElement.Escape turns a'b into a&apos;b. A null value escapes to null and
            // leaves the attribute empty.
            actionBuilder.Append($"<action content ='{SecurityElement.Escape(_content)}' " +
                                 $"arguments ='{SecurityElement.Escape(_arguments)}' " +
                                 "activationType='protocol'/>");
            actionBuilder.Append("</actions>");

            return actionBuilder.ToString();
        }
        #endregion
    }
}
