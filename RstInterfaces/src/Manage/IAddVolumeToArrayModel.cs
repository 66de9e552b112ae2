/*
 * Contract for adding a volume to a named array. It proposes a default name, validates names and
 * returns an error message, lists RAID levels, and adds the volume asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RST.Types;

namespace RstInterfaces.Manage
{
    public interface IAddVolumeToArrayModel
    {
        string ArrayName { get; }

        string GetVolumeDefaultName();

        (bool IsValid, string ErrorMessage) CheckVolumeName(string name);

        IEnumerable<RaidLevelEnum> GetSupportedRaidLevels();

        Task<bool> AddVolumeToArray(RaidLevelEnum? raidLevel, string name);

        bool CanVolumeBeAdded(RaidLevelEnum? raidLevel, string name);
    }
}
