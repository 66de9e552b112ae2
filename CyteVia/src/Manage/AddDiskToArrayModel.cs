/*
 * Supports adding disks to one array by wrapping the array model, its actions and three verifiers.
 * Candidate disks come from a supplier that is invoked on every call, so each listing reflects the
 * current disks. Each candidate is checked against the array, and a checked disk can also be
 * tested against the disks already selected. Before the add action runs, callers can ask whether
 * the action is supported and the array passes the expansion verifier. The constructor rejects
 * null dependencies, so every later call can use its fields without checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Manage;
using RstInterfaces.Verifiers;
using RstUtils;
using RstUtils.Verifiers;
using RST.Types;

namespace CyteVia.Manage
{
    public class AddDiskToArrayModel : IAddDiskToArrayModel
    {
        private readonly IArrayModel _model;
        private readonly IArrayActions _actions;
        private readonly IVerifier<(IArrayModel array, IDiskModel disk)> _diskToArrayVerifier;
        private readonly IVerifier<(IDiskModel, IEnumerable<IDiskModel>)> _diskCollectionVerifier;
        private readonly IVerifier<IArrayModel> _arrayDiskExpansionVerifier;
        private readonly Func<IEnumerable<IDiskModel>> _diskModelsFunc;

        /// <summary>
        /// The three verifiers have similar generic types, so each one is picked by its key filter.
        /// Every argument is null-checked before any field is stored.
        /// </summary>
        public AddDiskToArrayModel(IArrayModel model, IArrayActions actions, [KeyFilter(VerifiersEnum.DiskToArrayVerifier)]IVerifier<(IArrayModel array, IDiskModel disk)> diskToArrayVerifier, [KeyFilter(VerifiersEnum.DiskCollectionVerifier)]IVerifier<(IDiskModel newDisk, IEnumerable<IDiskModel> existDisks)> diskCollectionVerifier, [KeyFilter(VerifiersEnum.ArrayDiskExpansionVerifier)]IVerifier<IArrayModel> arrayDiskExpansionVerifier, Func<IEnumerable<IDiskModel>> diskModelsFunc)
        {
            model.ThrowOnNull(nameof(model));
            actions.ThrowOnNull(nameof(actions));
            diskToArrayVerifier.ThrowOnNull(nameof(diskToArrayVerifier));
            diskCollectionVerifier.ThrowOnNull(nameof(diskCollectionVerifier));
            arrayDiskExpansionVerifier.ThrowOnNull(nameof(arrayDiskExpansionVerifier));
            diskModelsFunc.ThrowOnNull(nameof(diskModelsFunc));

            _model = model;
            _actions = actions;
            _diskToArrayVerifier = diskToArrayVerifier;
            _diskCollectionVerifier = diskCollectionVerifier;
            _arrayDiskExpansionVerifier = arrayDiskExpansionVerifier;
            _diskModelsFunc = diskModelsFunc;
        }

        public string ArrayName => _model.Name;
        public IEnumerable<IDiskModel> GetModelDisks()
        {
            return _model.Disks;
        }

        public IEnumerable<IDiskModel> GetAvailableDisks()
        {
            // A null result from the supplier becomes an empty sequence. Where is lazy, so the
            // disk-to-array verifier runs again each time the result is enumerated.
            return _diskModelsFunc.Invoke()?.Where(x => _diskToArrayVerifier.Validate((_model, x))) ?? Enumerable.Empty<IDiskModel>();
        }

        public bool CheckDiskValidForSelectedDisks(IDiskModel checkedDisk, IEnumerable<IDiskModel> selectedDisks)
        {
            return _diskCollectionVerifier.Validate((checkedDisk, selectedDisks));
        }

        public bool CanAddDisksToArray()
        {
            // Short-circuits, so the expansion verifier is consulted only when the add action
            // reports support.
            return _actions.AddDiskToArrayAction.IsSupported && _arrayDiskExpansionVerifier.Validate(_model);
        }

        public async Task<bool> AddDisksToArray(IEnumerable<IDiskModel> selectedDisks)
        {
            // The array and the whole selection go to the action as one tuple, and its boolean
            // result is returned unchanged.
            return await _actions.AddDiskToArrayAction.InvokeAsync((_model, selectedDisks));
        }

        public IEnumerable<IDiskModel> DistinctModelDisks(IEnumerable<IDiskModel> selectedDisks)
        {
            // Drops selected disks whose Id already appears among the array's disks. The filter is
            // lazy, and the array's disk list is read again for each selected disk.
            return selectedDisks.Where(x => !GetModelDisks().ContainsAny(y => x.Id == y.Id));
        }
    }
}
