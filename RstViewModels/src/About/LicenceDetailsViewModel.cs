using RstInterfaces.About;
using RstInterfaces.Base;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Windows.Input;

namespace RstViewModels.About
{
    public class LicenceDetailsViewModel : IContext
    {
        private const string _dataTemplateResourceName = "LicenceDetailsTemplate";
        private ICopyrightNotice _copyrightNotice;
        private IContextSwitcher _contextSwitcher;
        private IResourceFetcher _resourceFetcher;

        public LicenceDetailsViewModel(ICopyrightNotice copyrightNotice, IContextSwitcher contextSwitcher, IResourceFetcher resourceFetcher)
        {
            _copyrightNotice = copyrightNotice;
            _contextSwitcher = contextSwitcher;
            _resourceFetcher = resourceFetcher;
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
            // Name and licence text read the notice on every access, so a null notice makes them
            // throw.
            get { return _copyrightNotice.ComponentName; }
        }

        /// <summary>
        /// The licence's text, kept under the notice's resource key.
        /// </summary>
        public string LicenceText
        {
            get { return _resourceFetcher.Fetch(_copyrightNotice.ResourceKey); }
        }

        public ICommand BackCommand
        {
            get
            {
                // A new RelayCommand wrapping Back is created on each read.
                return new RelayCommand(new Action(Back));
            }
        }

        private void Back()
        {
            _contextSwitcher.SetDefaultContext();
        }
    }
}
