/*
 * A covariant factory, so an IProvider<string> can be used as an IProvider<object>.
 */
namespace RstInterfaces.ActivityManagement
{
    public interface IProvider<out T>
    {
        T GetInstance();
    }
}
