/*
 * Exposes a progress event whose argument is a uint value.
 */
using System;

namespace RstInterfaces.ActivityManagement
{
    public interface IProgressEventProvider
    {
        event EventHandler<uint> ProgressEvent;
    }
}
