/*
 * Carries out the RAID volume creation described by a configuration, plus the optional follow-up
 * steps of parity initialization and write-back caching. When CreateVolume succeeds, it calls
 * SetCreatedVolume, which rereads the arrays, picks the one containing every selected disk, and
 * takes its volume with the configured name. InitializeParity and SetWriteBackCache need that
 * volume, so they return (false, null) until a creation has succeeded. Refresh notifications from
 * the injected refresh action are forwarded as RefreshRaised until Dispose unsubscribes.
 */
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.RAID;
using RstInterfaces.Verifiers;

using RST.Types;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyteVia.RAID
{
    using RstUtils.Verifiers;

    public class RAIDConfirmationModel : IRAIDConfirmationModel, IDisposable
    {
        private IRAIDActions _raidActions;
        private IVolumeActions _volumeActions;
        private IRAIDDataModel _config;
        private IEnumerable<IArrayModel> _arrays;
        private Func<IEnumerable<IArrayModel>> _arrayModelFunc;
        private IVerifier<IRAIDDataModel> _raidDataModelVerifier;
        private IRefreshAction _refreshAction;
        /// <summary>
        /// Set only by SetCreatedVolume. It is null until a creation succeeds, and both follow-up
        /// steps require it.
        /// </summary>
        private IVolumeModel _createdVolume;

        public event EventHandler RefreshRaised;

        public RAIDConfirmationModel(IRAIDDataModel config,
                                    IRAIDActions raidActions,
                                    IVolumeActions volumeActions,
                                    IRefreshAction refreshAction,
                                    IVerifier<IRAIDDataModel> raidDataModelVerifier,
                                    Func<IEnumerable<IArrayModel>> arrayModelsFunc)
        {
            _raidActions = raidActions;
            _volumeActions = volumeActions;
            _config = config;
            _refreshAction = refreshAction;
            _raidDataModelVerifier = raidDataModelVerifier;
            // Removed in Dispose. Until then the refresh action holds a reference to this model
            // and keeps invoking its handler.
            _refreshAction.DataRefreshed += DataRefreshed;
            _arrayModelFunc = arrayModelsFunc;
        }

        public bool CanCreateVolume()
        {
            // Creation is allowed only when no RAID action is running, the create action is
            // supported, and the verifier accepts the current configuration.
            return !_raidActions.IsBusy &&
                    _raidActions.CreateVolumeAction.IsSupported &&
                    _raidDataModelVerifier.Validate(_config);
        }

        /// <summary>
        /// This function can be used to initialize parity.
        /// </summary>
        /// <returns>operation status and newly configured volume</returns>
        public async Task<(bool, IVolumeModel)> InitializeParity()
        {
            // InitializeParity is a nullable bool, so null counts as not requested.
            if (_config.InitializeParity == true &&
                _createdVolume != null &&
                _volumeActions.InitializeVolumeAction.IsSupported)
            {
                if (await _volumeActions.InitializeVolumeAction.InvokeAsync(_createdVolume))
                {
                    // Runs only when initialization succeeded; on failure the method returns
                    // (false, null) and the stored volume is left unchanged.
                    SetCreatedVolume();
                    return (true, _createdVolume);
                }
            }

            return (false, null);
        }

        /// <summary>
        /// This function will initilize write back cache only after the volume is created successfully.
        /// </summary>
        /// <returns>initialization status and the created volume</returns>
        public async Task<(bool, IVolumeModel)> SetWriteBackCache()
        {
            if (_config.EnableWriteBackCache == true && _createdVolume != null && _volumeActions.SetVolumeCachePolicyAction.IsSupported)
            {
                // Write-back caching is requested by setting the volume's cache policy to
                // Balanced.
                var result = await _volumeActions.SetVolumeCachePolicyAction.InvokeAsync((_createdVolume, VolumeCachePolicyEnum.Balanced));
                // The volume is reread even when the policy change fails, so the result can be
                // false while the returned volume is non-null.
                SetCreatedVolume();
                return (result, _createdVolume);
            }

            return (false, null);
        }

        /// <summary>
        /// This function will initialize volume after raid creation succeed to set created volume.
        /// </summary>
        public void SetCreatedVolume()
        {
            IEnumerable<uint> usedDisks = _config.SelectedDisks.Select(d => d.Id);
            string volumeName = _config.VolumeName;
            _arrays = _arrayModelFunc.Invoke();
            // An array matches when it contains every selected disk Id. For example, selected
            // disks 1 and 2 match an array of disks 1, 2 and 3, because the intersection has two
            // Ids. The first matching array is used.
            IArrayModel tempArray = _arrays.Where(a => a.Disks.Select(d => d.Id).Intersect(usedDisks).Count() == usedDisks.Count()).FirstOrDefault();
            // First throws if that array has no volume with the configured name; the comparison is
            // exact and case-sensitive.
            _createdVolume = tempArray.Volumes.First(v => v.Name.Equals(volumeName));
        }

        /// <summary>
        /// This function will handle the raid creation with data model.
        /// </summary>
        /// <returns>creating result and created volume</returns>
        public async Task<(bool, IVolumeModel)> CreateVolume()
        {
            var result = await _raidActions.CreateVolumeAction.InvokeAsync(_config);
            if (result)
            {
                SetCreatedVolume();
            }

            // On failure, _createdVolume keeps whatever it held before, which is null unless an
            // earlier creation succeeded.
            return (result, _createdVolume);
        }

        public void Dispose()
        {
            _refreshAction.DataRefreshed -= DataRefreshed;
        }

        private void DataRefreshed(object sender, EventArgs e)
        {
            // Re-raised with this model as the sender and new empty event args.
            RefreshRaised?.Invoke(this, new EventArgs());
        }
    }
}
