/*
 * Exposes facts about the app's environment through IAppModel: local settings, a storage folder,
 * how the app was activated, the package version and which style dictionary to load. Each property
 * is computed by its private getter on every read and is not cached, so each read reflects the
 * current ApplicationData, activation and package state. When the platform yields nothing, the
 * storage path falls back to the executing assembly's folder and the version stays null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using RstInterfaces.Base;
using RstInterfaces.Infrastructure;

namespace RstInfrastructure.AppModel
{
    public class AppModel: IAppModel
    {
        #region Public properties

        /// <summary>
        /// This is null when ApplicationData.Current or its LocalSettings is null, so callers must
        /// check it before reading values.
        /// </summary>
        public IDictionary<String, Object> LocalSettings => ApplicationData.Current?.LocalSettings?.Values;
        public string StoragePath => GetStoragePath();
        public (string, string) ActivationArgs => GetActivationArgs();
        public string Version => GetVersion();
        #endregion

        #region Private methods
        /// <summary>Gets file storage path</summary>
        private string GetStoragePath()
        {
            var path = ApplicationData.Current?.LocalFolder?.Path;
            // use executing assembly folder if we don't know the app local folder
            if (path is null)
            {
                path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            return path;
        }

        /// <summary>Gets the activation protocol and last execution state argument value</summary>
        private (string activationKind, string previousExecutionState) GetActivationArgs()
        {
            var evArgs = AppInstance.GetActivatedEventArgs();
            // With no activated event args, both tuple elements are null.
            if (evArgs is null) return (null, null);

            // Both enums are rendered by name. For example, a launch after termination yields
            // ("Launch", "Terminated").
            return (evArgs.Kind.ToString(), evArgs.PreviousExecutionState.ToString());
        }

        /// <summary>Get the application release version</summary>
        private string GetVersion()
        {
            string version = null;
            // Without package identity Package.Current throws; then the version stays null.
            PackageVersion? versionInfo;
            try
            {
                // The null-conditional chain also gives null when Current or Id is null, which the
                // check below treats the same as the caught exception.
                versionInfo = Package.Current?.Id?.Version;
            }
            catch (InvalidOperationException)
            {
                versionInfo = null;
            }
            if (versionInfo != null)
                version = $"{versionInfo.Value.Major}.{versionInfo.Value.Minor}.{versionInfo.Value.Build}.{versionInfo.Value.Revision}";
            return version;
        }

        /// <summary>Gets the styles theme path</summary>
        public Uri GetStyleDictionaryUri(StyleEnum systemStyle)
        {
            // Any value other than HighContrast or Dark, including Default, maps to the default
            // brushes dictionary.
            switch (systemStyle)
            {
                case StyleEnum.HighContrast:
                    // Pack URIs resolve resources compiled into the VelteTro assembly.
                    return new Uri("pack://application:,,,/VelteTro;component/Assets/Styles/BrushesHighContrast.xaml", UriKind.Absolute);
                case StyleEnum.Dark:
                    return new Uri("pack://application:,,,/VelteTro;component/Assets/Styles/BrushesDarkMode.xaml", UriKind.Absolute);
                case StyleEnum.Default:
                default:
                    return new Uri("pack://application:,,,/VelteTro;component/Assets/Styles/BrushesDefault.xaml", UriKind.Absolute);
            }
        }

        #endregion
    }

}
