/*
 * Contract for listing, pinning and unpinning applications, where each operation returns a success
 * flag alongside the HasError and ErrorMessage properties.
 */
using System.Collections.Generic;



namespace RstInterfaces.Pinning
{
    public interface IPinningAppModel
    {
        bool HasError { get; }
        string ErrorMessage { get; }


        bool TryGetPinnedApplication(out IEnumerable<IPinnedItem> pinnedApps);
        bool TryPinApplication(IPinnedItem appInfo);
        bool TryUnpinApplication(IPinnedItem appInfo);

    }
}
