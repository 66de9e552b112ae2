/*
 * Copies a volatile volume's Id, migration progress and array Id at construction; the getter-only
 * values never change afterward.
 */
using RST.Types;
using RstInterfaces.Components;
using System;

namespace CyteVia.Components
{
    public class VolumeVolatileModel : IVolumeVolatileModel
    {
        public VolumeVolatileModel(IVolumeVolatile data)
        {
            Id = data.Id;
            Progress = data.MigrationProgress;
            ArrayId = data.ArrayId;
        }
        public uint Id { get; }

        public uint? Progress { get; }

        public uint ArrayId { get; }
    }
}
