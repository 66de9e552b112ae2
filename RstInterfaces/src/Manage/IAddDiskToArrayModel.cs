/*
 * Contract for adding disks to a named array. It lists the array's own disks and the candidate
 * disks, checks each candidate against the current selection, and performs the addition
 * asynchronously with a bool result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RstInterfaces.Components;

namespace RstInterfaces.Manage
{
    public interface IAddDiskToArrayModel
    {
        string ArrayName { get; }
        IEnumerable<IDiskModel> GetModelDisks();

        IEnumerable<IDiskModel> GetAvailableDisks();
        bool CheckDiskValidForSelectedDisks(IDiskModel checkedDisk, IEnumerable<IDiskModel> selectedDisks);

        bool CanAddDisksToArray();

        Task<bool> AddDisksToArray(IEnumerable<IDiskModel> selectedDisks);

        IEnumerable<IDiskModel> DistinctModelDisks(IEnumerable<IDiskModel> selectedDisks);
    }
}
