/*
 * Exposes a package version as four 16-bit parts: build, major, minor and revision.
 */
namespace RstInterfaces.Utils
{
    public interface IHsaPackageVersionProvider
    {
        ushort Build { get; }
        ushort Major { get; }
        ushort Minor { get; }
        ushort Revision { get; }
    }
}
