/*
 * RefreshData matches the EventHandler signature, so it can subscribe to DataRefreshed.
 */
using System;

namespace RstInterfaces.Base
{
    public interface IRefreshable
    {
        void RefreshData(object sender, EventArgs args);
    }
}
