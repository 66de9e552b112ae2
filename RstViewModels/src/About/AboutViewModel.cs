/*
 * Holds the About page's current content and swaps it between the application summary and a
 * licence-details view. Both contexts come from Autofac factories chosen by key. Each factory
 * receives this object as its switcher, so the contexts it creates can call back to change what is
 * shown. Every switch builds a fresh context rather than reusing an earlier one.
 */
using Autofac.Features.AttributeFilters;
using RstInterfaces.About;
using RstInterfaces.Base;
using RstUtils;
using System;
using System.Windows;

namespace RstViewModels.About
{
    public class AboutViewModel : NotifyPropertyChanged, IAboutViewModel, IContextSwitcher<AboutContextEnum, ICopyrightNotice>
    {
        private const string _dataTemplateResourceName = "AboutTemplate";

        public string DataTemplateResourceName => _dataTemplateResourceName;

        private IContext _selectedContext;
        private Func<IContextSwitcher, ICopyrightNotice, IContext> _licenceDetailsContext;
        private Func<IContextSwitcher<AboutContextEnum, ICopyrightNotice>, IContext> _defaultContext;
        
        public AboutViewModel(
            [KeyFilter(AboutContextEnum.About)] Func<IContextSwitcher<AboutContextEnum, ICopyrightNotice>, IContext> defaultContext,
            [KeyFilter(AboutContextEnum.Licence)] Func<IContextSwitcher, ICopyrightNotice, IContext> licenceDetailsContext)
        {
            _defaultContext = defaultContext;
            _licenceDetailsContext = licenceDetailsContext;
            // The content is filled during construction, before any listener can subscribe to
            // changes.
            SelectedContent = _defaultContext(this);
        }

        public IContext SelectedContent
        {
            get
            {
                return _selectedContext;
            }
            set
            {
                // The comparison is by reference, so the notification fires only when a different
                // instance is assigned.
                if (_selectedContext != value)
                {
                    _selectedContext = value;
                    OnPropertyChanged("SelectedContent");
                }
            }
        }

        public void SetDefaultContext()
        {
            SelectedContent = _defaultContext(this);
        }

        public void SwitchContext(AboutContextEnum context, ICopyrightNotice copyright)
        {
            // The context argument is not read; each call builds a licence-details context for the
            // given notice.
            SelectedContent = _licenceDetailsContext(this, copyright);
        }
    }
}
