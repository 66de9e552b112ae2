/*
 * About page contexts; About and Licence are aliases that share the underlying values.
 */
namespace RstInterfaces.Base
{
    public enum AboutContextEnum
    {
        LicenceDetails,
        AboutApplication,
        About = AboutApplication,
        Licence = LicenceDetails,
    }
}
