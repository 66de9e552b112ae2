/*
 * Anything that has a settable selection flag.
 */
namespace RstInterfaces.Base
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
