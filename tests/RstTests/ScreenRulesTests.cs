/*
 * Checks that the main view model takes its window flow direction from the current UI culture:
 * he-IL and ar-SA should give right-to-left, and de-DE left-to-right.
 */
using Autofac;
using MisaVio.Wpf.Autofac;
using RstInterfaces.Main;
using RstInterfaces.Utils;
using RstViewModels.Main;
using System.Globalization;
using Xunit;

namespace RstTests
{
    public class ScreenRulesTests
    {
        /// <summary>
        /// Sets the culture before the container is configured and the view model resolved, and
        /// restores it in finally so later tests see the old culture even when this one fails.
        /// </summary>
        private static FlowUiDirection FlowDirectionFor(string language)
        {
            var culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(language);
            try
            {
                // Nested usings dispose in reverse order, so the container is disposed before the
                // stub state file is removed.
                using (new StubState())
                using (var container = AutofacConfiguration.Configure())
                {
                    return ((MainViewModel)container.Resolve<IMainViewModel>()).FlowDirection;
                }
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void RightToLeftLanguagesTurnTheWindow()
        {
            Assert.Equal(FlowUiDirection.RightToLeft, FlowDirectionFor("he-IL"));
            Assert.Equal(FlowUiDirection.RightToLeft, FlowDirectionFor("ar-SA"));
            Assert.Equal(FlowUiDirection.LeftToRight, FlowDirectionFor("de-DE"));
        }
    }
}
