/*
 * Runs startup checks against the service. The connection check records IsConnected and sorts
 * failures into raised application exceptions. The notification check sends a message when toasts
 * are off, and the version check enforces a minimum server version. Errors go through the injected
 * exception raiser, and Dispose releases the server data object once, however many times it is
 * called.
 */
using System;
using RST.Data;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;

namespace CyteVia.ActivityManagement
{
    public class StartupCheckers:IStartupCheckers
    {
        IExceptionRaiser<HsaExceptionBase> _exceptionRaiser;
        IExceptionHandler _exceptionHandler;
        IToast _toast;
        
        private IRstServerData _serverData;
        
        private bool _isDisposed;
        private object _disposeLock = new object();

        public StartupCheckers(IRstServerData serverData,IExceptionRaiser<HsaExceptionBase> exceptionsRaiser, IExceptionHandler exceptionHandler, IToast toast)
        {
            _serverData = serverData;
            _exceptionRaiser = exceptionsRaiser;
            _exceptionHandler = exceptionHandler;
            _toast = toast;
            // Null means no connection check has run yet, and ConnectionChecks sets it to true or
            // false.
            this.IsConnected = null;
        }

        public bool? IsConnected { get; private set; }
        
        public void ConnectionChecks(bool isAppOnBackground, bool isAppSuspended)
        {
            try
            {
                _serverData.ServerConnectionCheck();
                this.IsConnected = true;
            }
            catch (RstDataExceptionBase ex)
            {
                this.IsConnected = false;
                switch ((RstInterfaces.Exceptions.ErrorCode)ex.ErrorCode)
                {
                    case RstInterfaces.Exceptions.ErrorCode.NotAuthorized:
                        // An unauthorized error is swallowed only when the app is both in the
                        // background and suspended, and IsConnected still ends up false.
                        if(isAppOnBackground && isAppSuspended)
                        {
                            break;
                        }
                        else
                        {
                            throw _exceptionRaiser.ThrowException(ex);
                        }
                    case RstInterfaces.Exceptions.ErrorCode.MwServiceRestartFailed:
                    // Restart and availability failures are raised from the original exception so
                    // that its own error code is kept.
                    case RstInterfaces.Exceptions.ErrorCode.PeerServiceRestartFailed:
                    case RstInterfaces.Exceptions.ErrorCode.MwServiceAlreadyRestarting:
                    case RstInterfaces.Exceptions.ErrorCode.MwServiceUnavailable:
                        throw _exceptionRaiser.ThrowException(ex);
                    default:
                        // Any other data error is reported as a bad request, with the original
                        // exception attached.
                        throw _exceptionRaiser.ThrowException(RstInterfaces.Exceptions.ErrorCode.RestClientBadRequest, "", ex, true);
                }
            }
            catch (Exception ex)
            {
                // Failures outside the RstDataExceptionBase hierarchy are reported to the raiser
                // as an unknown error.
                this.IsConnected = false;
                _exceptionRaiser.ThrowException(RstInterfaces.Exceptions.ErrorCode.UnknownError, "RstServerData exception", ex, true);
            }
            
        }
        public void NotificationsSettingsChecks()
        {
            if(_toast.IsEnabled() == false)
            {
                _exceptionHandler.SendNotificationsOffMessage();
            }
        }

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool manual)
        {
            // The lock lets only the first Dispose call go on, even when calls come from several
            // threads.
            lock (_disposeLock)
            {
                if (_isDisposed)
                {
                    return;
                }
                _isDisposed = true;
            }

            if (manual)
            {
                // Server data is disposed only when it implements IDisposable, and a failure there
                // is reported as ServiceDisposeFailed.
                if (_serverData is IDisposable disposable)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch (Exception ex)
                    {
                        throw _exceptionRaiser.ThrowException(RstInterfaces.Exceptions.ErrorCode.ServiceDisposeFailed, "", ex, false);
                    }
                }
            }
        }
        #endregion
        public void CheckVersionCompatibility()
        {
            
            System.Version minimalApplicationVersion = new System.Version(19,0,0,0);

            var serverVersion = _serverData.GetServerVersion();

            if (serverVersion < minimalApplicationVersion)
            {
                throw _exceptionRaiser.ThrowException(RstInterfaces.Exceptions.ErrorCode.HsaIncompatible, "MW Service version is incompatible with this revision of HSA application", null, false);
            }
        }
    }
}
