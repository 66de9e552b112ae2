/*
 * Contract for asynchronous work run when the information dialog is closing.
 */
using System.Threading.Tasks;

namespace RstInterfaces.Informations
{
    public interface IInformationCloseHandler
    {
        Task OnDialogClosingAsync();
    }
}
