/*
 * Binds an LPM switch to the performance model: setting IsLPMOn locks the switch and asks the
 * model to apply the state asynchronously; afterwards the switch unlocks and IsLPMOn is re-raised
 * so the view shows the model's actual value.
 */
namespace RstViewModels.Performance
{
    using NLog;
    using RstInterfaces.Performance;
    using RstUtils;

    public class PerformanceViewModel : NotifyPropertyChanged, IPerformanceViewModel
    {
        private const string _dataTemplateResourceName = "PerformanceTemplate";

        public string DataTemplateResourceName => _dataTemplateResourceName;

        private IPerformanceModel _performanceModel;
        private bool _isLPMStatusSuccessfullyChanged;
        private bool _isLPMSwitchEnabled;

        public PerformanceViewModel(IPerformanceModel performanceModel)
        {
            _performanceModel = performanceModel;
            _isLPMStatusSuccessfullyChanged = false;
            _isLPMSwitchEnabled = true;
        }

        /// <summary>
        /// Nothing is stored locally; the getter always reads the model.
        /// </summary>
        public bool IsLPMOn
        {
            get
            {
                return _performanceModel.IsLPMOn;
            }
            set
            {
                // Locking first stops further toggles while the request runs.
                IsLPMSwitchEnabled = false;
                SetLPMStatus(value);
            }
        }

        public bool IsLPMSwitchEnabled
        {
            get
            {
                return _isLPMSwitchEnabled;
            }
            set
            {
                _isLPMSwitchEnabled = value;
                OnPropertyChanged(nameof(IsLPMSwitchEnabled));
            }
        }

        public bool IsLPMStatusSuccessfullyChanged
        {
            get
            {
                return _isLPMStatusSuccessfullyChanged;
            }
            set
            {
                // Notifies only on a real change, so a second success while the flag is already
                // true raises no toast event.
                if (_isLPMStatusSuccessfullyChanged != value)
                {
                    _isLPMStatusSuccessfullyChanged = value;
                    OnPropertyChanged(nameof(IsLPMStatusSuccessfullyChanged));
                }
            }
        }

        private async void SetLPMStatus(bool status)
        {
            bool isSuccessful = await _performanceModel.SetLPMStatus(status);
            if (isSuccessful)
            {
                // Notify view to show toast
                IsLPMStatusSuccessfullyChanged = true;
            }
            // This also runs on failure: the switch unlocks, and the IsLPMOn notice brings the
            // view back to the model's value.
            IsLPMSwitchEnabled = true;

            // Notify view to update switch
            OnPropertyChanged(nameof(IsLPMOn));
        }
    }
}
