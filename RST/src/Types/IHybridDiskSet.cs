/*
 * Groups disk Ids under one set Id, giving both the list and a separate count.
 */
using System;
using System.Collections.Generic;

namespace RST.Types
{
    public interface IHybridDiskSet
    {
        UInt32 Id { get; }
        List<UInt32> DiskIds { get; }
        UInt32 DiskIdsCount { get; }
    }
}
