/*
 * Contract that returns the priority for a given note view model type.
 */
namespace RstInterfaces.Informations
{
    public interface INotesPriorities
    {
        uint GetPriority<T>() where T : INoteViewModel;
    }
}
