/*
 * Turns a volume model into display strings. Yes/no flags and enum values are looked up through
 * the resource fetcher, byte counts go through BytesFormatter, and missing sector sizes show a
 * not-available text. All strings are recomputed together on construction and on each Updated
 * event from the model, followed by one change notification covering every property. Dispose
 * detaches the handler so the model's event no longer references this instance.
 */
using RstInterfaces.Components;
using RstInterfaces.Components.Volume;
using RstInterfaces.Utils;
using RstUtils;
using System;

namespace RstViewModels.Components.Volume
{
    public class VolumePropertiesViewModel : NotifyPropertyChanged, IVolumePropertiesViewModel
    {
        /// <summary>
        /// Leaves the model, the fetcher and every property null; Dispose copes with this by
        /// checking the model first.
        /// </summary>
        public VolumePropertiesViewModel()
        {
                    
        }

        public VolumePropertiesViewModel(IVolumeModel model, IResourceFetcher resource)
        {
            model.ThrowOnNull(nameof(model));
            resource.ThrowOnNull(nameof(resource));

            _model = model;
            // Subscribing here means any later update refreshes all strings; Dispose must be
            // called to remove this handler.
            _model.Updated += OnModelUpdate;
            _resourceFetcher = resource;

            SetProperties();
        }

        #region Properties

        public string Name { get; private set; }

        public string Status { get; private set; }

        public string SystemVolume { get; private set; }

        public string Type { get; private set; }

        public string Size { get; private set; }

        public string BlocksWithMediaErrors { get; private set; }

        public string PhysicalSectorSize { get; private set; }

        public string LogicalSectorSize { get; private set; }

        public string DataStripSize { get; private set; }

        public string IsInitialized { get; private set; }

        public string CompletionPercent { get; private set; }

        public string CacheMode { get; private set; }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_model.IsNotNull())
            {
                _model.Updated -= OnModelUpdate;
            }
        }

        #endregion

        #region helpers

        private void OnModelUpdate(object sender, EventArgs e)
        {
            SetProperties();
        }

        private void SetProperties()
        {
            Name = _model.Name;
            Status = _resourceFetcher.GetEnumString(_model.State);
            SystemVolume = _model.IsSystemVolume ? _resourceFetcher.Fetch(ResourceKeys.VolumesPage_VolumeDetails_YesText) : _resourceFetcher.Fetch(ResourceKeys.VolumesPage_VolumeDetails_NoText);
            Type = _resourceFetcher.GetEnumString(_model.RaidLevel);
            Size = BytesFormatter.Format(_model.TotalSize);
            // The count is shown as a plain number, without byte formatting.
            BlocksWithMediaErrors = _model.BadBlocks.ToString();
            PhysicalSectorSize = _model.PhysicalSectorSize.HasValue ? BytesFormatter.Format(_model.PhysicalSectorSize.Value) : _resourceFetcher.Fetch(ResourceKeys.VolumesPage_ValueNotAvailableTooltip);
            LogicalSectorSize = _model.LogicalSectorSize.HasValue ? BytesFormatter.Format(_model.LogicalSectorSize.Value) : _resourceFetcher.Fetch(ResourceKeys.VolumesPage_ValueNotAvailableTooltip);
            DataStripSize = _resourceFetcher.GetEnumString(_model.StripSize);
            IsInitialized = _model.IsInitialized ? _resourceFetcher.Fetch(ResourceKeys.VolumesPage_VolumeDetails_YesText) : _resourceFetcher.Fetch(ResourceKeys.VolumesPage_VolumeDetails_NoText);
            // Progress is shown as the raw number with a percent sign, e.g. 42 becomes "42%".
            CompletionPercent = _model.OperationProgress + "%";
            CacheMode = _resourceFetcher.GetEnumString(_model.CachePolicy);

            // An empty property name tells bindings that every property changed, so the private
            // setters above raise nothing themselves.
            OnPropertyChanged(string.Empty);
        }

        #endregion

        private readonly IVolumeModel _model;
        private readonly IResourceFetcher _resourceFetcher;
    }
}
