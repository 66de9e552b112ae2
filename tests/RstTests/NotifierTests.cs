/*
 * Runs the notifier program in-process and checks the toast text it writes to standard output for
 * a given code. Notify swaps Console.Out for a StringWriter and calls the assembly's entry point
 * with the arguments. It restores the real output in a finally block, so a throwing entry point
 * cannot leave later tests writing into the buffer.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace RstTests
{
    public class NotifierTests
    {
        private static string Notify(params string[] args)
        {
            var output = new StringWriter();
            var standardOutput = Console.Out;
            Console.SetOut(output);
            try
            {
                // The args array is wrapped in an object array because Invoke takes the entry
                // point's parameters as an array, and the entry point's single parameter is itself
                // a string array.
                Assembly.Load("RstNotifier").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            return output.ToString();
        }

        [Fact]
        public void NotifyShowsTheCriticalToastOfItsCode()
        {
            var toast = Notify("notify", "3");

            Assert.Contains("<text>Critical</text><text>A volume is degraded.", toast);
            Assert.Contains("AlertSolid.png", toast);
        }

        [Fact]
        public void EachCodeHasItsOwnTextAndAnUnknownCodeTheFallback()
        {
            Assert.Contains("slow disk", Notify("notify", "5"));
            Assert.Contains("fast disk", Notify("notify", "4"));
            // Both an unknown code such as 42 and a missing code produce the fallback text.
            Assert.Contains("does not know", Notify("notify", "42"));
            Assert.Contains("does not know", Notify("notify"));
        }
    }
}
