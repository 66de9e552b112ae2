using RstInterfaces.About;
using RstInterfaces.Base;
using RstUtils;
using System;
using System.Windows.Input;

namespace RstViewModels.About
{
    /// <summary>
    /// Shows one third-party notice and returns to the About page through the switcher that built
    /// it.
    /// </summary>
    public class LicenceDetailsViewModel : IContext
    {
        private const string _dataTemplateResourceName = "LicenceDetailsTemplate";
        private ICopyrightNotice _copyrightNotice;
        private IContextSwitcher _contextSwitcher;

        public LicenceDetailsViewModel(ICopyrightNotice copyrightNotice, IContextSwitcher contextSwitcher)
        {
            _copyrightNotice = copyrightNotice;
            _contextSwitcher = contextSwitcher;
        }

        public string DataTemplateResourceName
        {
            get { return _dataTemplateResourceName; }
        }

        public ICopyrightNotice CopyrightNotice
        {
            get { return _copyrightNotice; }
        }

        public string Name
        {
            // Throws if the page was built with a null notice.
            get { return _copyrightNotice.ComponentName; }
        }

        public ICommand BackCommand
        {
            get
            {
                // A new command per get, same as the other About page.
                return new RelayCommand(new Action(Back));
            }
        }

        private void Back()
        {
            _contextSwitcher.SetDefaultContext();
        }
    }
}
