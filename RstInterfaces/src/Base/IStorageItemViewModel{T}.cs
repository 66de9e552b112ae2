/*
 * A storage item view model that is updated from an argument of contravariant type T.
 */
namespace RstInterfaces.Base
{
    public interface IStorageItemViewModel<in T> : IStorageItemViewModel
    {
        void Update(T args);
    }
}
