using System.Collections.Generic;

namespace RstInterfaces.About
{
    public interface IAboutModel
    {
        string Copyright { get; }

        string ProductVersion { get; }

        string DriverVersion { get; }

        IEnumerable<ICopyrightNotice> CopyrightNotices { get; }
    }
}
