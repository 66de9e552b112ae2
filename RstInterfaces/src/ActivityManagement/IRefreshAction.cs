/*
 * Makes an asynchronous refresh attempt that yields a bool, and exposes a DataRefreshed event.
 */
using System;
using System.Threading.Tasks;

namespace RstInterfaces.ActivityManagement
{
    public interface IRefreshAction
    {
        event EventHandler DataRefreshed;
        Task<bool> TryRefreshData();
    }
}
