namespace Interfaces.Core.SystemApi
{
    /// <summary>
    /// An installed package found by its upgrade code.
    /// </summary>
    public class MsiPackage
    {
        public string ProductCode { get; set; }
    }
}
