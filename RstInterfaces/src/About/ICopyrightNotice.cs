namespace RstInterfaces.About
{
    /// <summary>
    /// One bundled component's licence notice as it is listed on the about page.
    /// </summary>
    public interface ICopyrightNotice
    {
        string ComponentName { get; }

        string Version { get; }

        string LegalCopyright { get; }

        string FullName { get; }

        string Licence { get; }

        string ResourceKey { get; }
    }
}
