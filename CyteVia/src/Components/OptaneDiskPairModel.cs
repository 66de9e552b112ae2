/*
 * Models one slow/fast disk pair under Optane acceleration, with its pair status, file cache modes
 * and required actions copied from an IOptaneDiskPair. The constructor only calls Update, which
 * fills every property and then raises Updated. The pair owns its two disk models and disposes
 * them along with itself.
 */
namespace CyteVia.Components
{
    using System;
    using System.Collections.Generic;
    using RST.Types;
    using RstInterfaces.Components;

    public class OptaneDiskPairModel : IOptaneDiskPairModel
    {
        #region .ctor

        public OptaneDiskPairModel(IOptaneDiskPair data, IDiskModel slowDisk, IDiskModel fastDisk)
        {
            this.Update(data, slowDisk, fastDisk);
        }

        #endregion

        #region Events

        public event EventHandler Updated;

        #endregion

        #region Properties

        public IDiskModel SlowDisk { get; private set; }

        public IDiskModel FastDisk { get; private set; }

        public bool IsDisposed { get; private set; }

        public OptaneDiskPairStatusEnum OptaneDiskPairStatus { get; private set; }

        /// <summary>
        /// True only for the Valid status; every other pair status reads as invalid.
        /// </summary>
        public bool IsValid => OptaneDiskPairStatus == OptaneDiskPairStatusEnum.Valid;

        public NgsaFileCacheModeEnum? FileCacheModeCurrent { get; private set; }

        public NgsaFileCacheModeEnum? FileCacheModeRecommended { get; private set; }

        public IEnumerable<NgsaFileCacheModeEnum> FileCacheModeSupported { get; private set; }

        public IEnumerable<OptaneDiskPairActionRequiredEnum> RequiredActions { get; private set; }

        #endregion

        #region Methods

        public void Update(IOptaneDiskPair data, IDiskModel slowDisk, IDiskModel fastDisk)
        {
            this.OptaneDiskPairStatus = data.OptaneDiskPairStatus;
            this.SlowDisk = slowDisk;
            this.FastDisk = fastDisk;
            this.FileCacheModeCurrent = data.FileCacheModeCurrent;
            this.FileCacheModeRecommended = data.FileCacheModeRecommended;
            this.FileCacheModeSupported = data.FileCacheModeSupported;
            RequiredActions = data.ActionsRequired;
            OnUpdated();
        }

        public void Dispose()
        {
            // A second call returns at once, so repeated Dispose calls dispose each disk only
            // once.
            if (IsDisposed)
            {
                return;
            }
            // The flag is set before the disks are disposed, so a reentrant call stops at the
            // guard.
            IsDisposed = true;
            this.SlowDisk.Dispose();
            this.FastDisk.Dispose();
        }

        private void OnUpdated()
        {
            Updated?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
