/*
 * The base for actions, stating whether the action is supported.
 */
namespace RstInterfaces.ActivityManagement
{
    public interface ISupportedAction
    {
        bool IsSupported { get; }
    }
}
