/*
 * Hosts the RAID pages and acts as their context switcher: each page is built by a factory looked
 * up by context and given this object plus a data model. When RAID is unsupported, the view model
 * stays hidden and nothing else is wired; otherwise it opens on the type selection page. A data
 * refresh sends the user back to that page with a fresh data model, unless the summary page is
 * showing.
 */
using System;
using RstInterfaces.Base;
using RstInterfaces.RAID;
using RstUtils;
using RstInterfaces.ActivityManagement;
using Autofac.Features.Indexed;

namespace RstViewModels.RAID
{
    public class RAIDViewModel : NotifyPropertyChanged, IRAIDViewModel
    {
        private bool _isSelected;
        private bool _isVisible;
        private IRAIDModel _model;
        private IRAIDContext _selectedContext;
        private IRAIDDataModel _raidData;
        private IRefreshAction _refreshAction;
        private IIndex<RAIDContextEnum, Func<IContextSwitcher<RAIDContextEnum, IRAIDDataModel>, IRAIDDataModel, IRAIDContext>> _contextDict;

        public RAIDViewModel(IRAIDModel model, IRAIDActions actions, IRefreshAction refreshAction,
            IIndex<RAIDContextEnum, Func<IContextSwitcher<RAIDContextEnum,IRAIDDataModel>, IRAIDDataModel, IRAIDContext>> contextDict)
        {
            _model = model;
            // Visibility is decided once, here. The factories, the data and the refresh
            // subscription are set only when RAID is supported, so the switching methods expect
            // that case.
            _isVisible = _model.IsRAIDSupported();
            if (_isVisible)
            {
                _contextDict = contextDict;
                _raidData = _model.GetRAIDDataModel();
                _refreshAction = refreshAction;
                _refreshAction.DataRefreshed += RefreshData;
                // Passing this object as the switcher lets each page move to another page through
                // SwitchContext.
                SelectedContent = _contextDict[RAIDContextEnum.SelectRAIDType](this, _raidData);
            }
        }

        public IRAIDContext SelectedContent
        {
            get
            {
                return _selectedContext;
            }
            set
            {
                if (_selectedContext != value)
                {
                    _selectedContext = value;
                    OnPropertyChanged(nameof(SelectedContent));
                }
            }
        }

        public string Title
        {
            get { return string.Empty; }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Unlike SelectedContent, these setters notify even when the value is unchanged.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public void SetDefaultContext()
        {
            // The data model is fetched again, so the restarted selection sees current state
            // rather than the state the previous page began with.
            _raidData = _model.GetRAIDDataModel();
            SwitchContext(RAIDContextEnum.SelectRAIDType, _raidData);
        }

        public void SwitchContext(RAIDContextEnum context, IRAIDDataModel dataModel)
        {
            SelectedContent = _contextDict[context](this, dataModel);
        }

        public void RefreshData(object sender, EventArgs args)
        {
            // Relies on SelectedContent being set, which holds whenever this handler is
            // subscribed.
            if (SelectedContent.Context != RAIDContextEnum.Summary)
            {
                SetDefaultContext();
            }
        }
    }
}
