/*
 * Checks the first connected Optane disk pair that has an NVMe fast disk and a SATA slow disk.
 * Validate returns true only when that pair's recommended file cache mode is Performance and its
 * current mode is not.
 */
namespace CyteVia.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RST.Types;
    using RstInterfaces.Components;
    using RstInterfaces.Exceptions;
    using RstInterfaces.Verifiers;
    using RstUtils;

    public class PerformanceModeRecomendedVerifier : IVerifier
    {
        private readonly Func<IEnumerable<IOptaneDiskPairModel>> _optaneDisksPairsFunc;

        public PerformanceModeRecomendedVerifier(Func<IEnumerable<IOptaneDiskPairModel>> optaneDisksPairsFunc)
        {
            optaneDisksPairsFunc.ThrowOnNull(nameof(optaneDisksPairsFunc));
            _optaneDisksPairsFunc = optaneDisksPairsFunc;
        }

        public bool HasError { get; }

        public string ErrorMessage { get; }

        public bool Validate(out IEnumerable<ErrorCode> errors)
        {
            var optaneDiskPair = _optaneDisksPairsFunc.Invoke()
                                                      .FirstOrDefault(x => x.OptaneDiskPairStatus == OptaneDiskPairStatusEnum.Connected);

            // Errors stay empty on every path, so the result alone carries the outcome.
            errors = Enumerable.Empty<ErrorCode>();

            if (optaneDiskPair.IsNotNull() && CheckIsOptaneOnHybrid(optaneDiskPair))
            {
                // For example, recommended Performance with a current mode other than Performance
                // gives true. A current mode of Performance gives false, as does a null current or
                // recommended mode.
                return optaneDiskPair.FileCacheModeCurrent.IsNotNull() &&
                    optaneDiskPair.FileCacheModeRecommended.IsNotNull() &&
                    optaneDiskPair.FileCacheModeRecommended == NgsaFileCacheModeEnum.Performance &&
                    optaneDiskPair.FileCacheModeCurrent != NgsaFileCacheModeEnum.Performance;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A pair missing either disk is not treated as hybrid.
        /// </summary>
        private bool CheckIsOptaneOnHybrid(IOptaneDiskPairModel optaneDiskPair)
        {
            if (optaneDiskPair.FastDisk.IsNotNull() && optaneDiskPair.SlowDisk.IsNotNull())
            {
                return optaneDiskPair.FastDisk.HybridNvmeDiskType == HybridNvmeDiskType.Nvme &&
                    optaneDiskPair.SlowDisk.HybridNvmeDiskType == HybridNvmeDiskType.Sata;
            }

            return false;
        }
    }
}
