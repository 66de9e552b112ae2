/*
 * Status display pair: an icon typed as object, plus a message.
 */
namespace RstInterfaces.Components
{
    public interface IStorageStatusViewModel
    {
        object StatusIcon { get; }
        string StatusMessage { get; }
    }
}
