/*
 * A disposable set of startup checks covering the connection, notification settings and version
 * compatibility; IsConnected is a nullable three-state flag.
 */
using System;

namespace RstInterfaces.ActivityManagement
{
    public interface IStartupCheckers : IDisposable
    {
        bool? IsConnected { get; }

        void ConnectionChecks(bool isAppOnBackground, bool isAppSuspended);

        void NotificationsSettingsChecks();

        void CheckVersionCompatibility();
    }
}
