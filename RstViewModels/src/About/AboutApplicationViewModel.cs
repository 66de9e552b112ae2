using RstInterfaces.About;
using RstInterfaces.Base;
using RstInterfaces.Utils;
using RstUtils;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace RstViewModels.About
{
    public class AboutApplicationViewModel : IContext
    {
        private IAboutModel _aboutModel;
        private IResourceFetcher _resourceFetcher;
        private IContextSwitcher<AboutContextEnum, ICopyrightNotice> _detailsContextSwitcher;
        private const string _dataTemplateResourceName = "AboutApplicationTemplate";

        public AboutApplicationViewModel(IAboutModel aboutModel, IResourceFetcher resourceFetcher, IContextSwitcher<AboutContextEnum, ICopyrightNotice> detailsContextSwitcher)
        {
            _aboutModel = aboutModel;
            _resourceFetcher = resourceFetcher;
            _detailsContextSwitcher = detailsContextSwitcher;
        }

        public string FullName
        {
            // The name is fetched on every read, so it always reflects what the resource fetcher
            // currently returns.
            get { return _resourceFetcher.Fetch(ResourceKeys.IntelRaidStorageApplication); }
        }

        public string ProductVersion
        {
            get { return _aboutModel.ProductVersion; }
        }

        public string DriverVersion
        {
            get { return _aboutModel.DriverVersion; }
        }

        public string Copyright
        {
            get { return _aboutModel.Copyright; }
        }

        public IEnumerable<ICopyrightNotice> CopyrightNotices
        {
            get { return _aboutModel.CopyrightNotices; }
        }

        public string DataTemplateResourceName
        {
            get { return _dataTemplateResourceName; }
        }

        public ICommand ShowLicenceDetailsCommand
        {
            get
            {
                // Each read builds a new command. A command parameter that is not an
                // ICopyrightNotice reaches ShowLicenceDetails as null.
                return new RelayCommand(
                    x => ShowLicenceDetails(x as ICopyrightNotice));
            }
        }
        public void ShowLicenceDetails(ICopyrightNotice copyright)
        {
            // The switcher, not this class, replaces the shown content; this object only supplies
            // the Licence key and the notice.
            _detailsContextSwitcher.SwitchContext(AboutContextEnum.Licence, copyright);
        }
    }
}
