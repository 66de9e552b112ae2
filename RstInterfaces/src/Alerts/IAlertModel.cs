/*
 * The minimal alert contract, which only records whether the user has dismissed it.
 */
namespace RstInterfaces.Alerts
{
    public interface IAlertModel
    {
        bool Dismissed { get; set; }
    }
}
