using RstInterfaces.About;
using RstInterfaces.Components;
using RstInterfaces.Utils;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static RstInterfaces.Utils.ResourceKeys;

namespace CyteVia.About
{
    /// <summary>
    /// Model for About dialog
    /// </summary>
    public class AboutModel : IAboutModel
    {
        /// <summary>
        /// Product Version
        /// </summary>
        private readonly string _productVersion;

        /// <summary>
        /// Controller list
        /// </summary>
        private readonly IEnumerable<IControllerModel> _controllerList;

        /// <summary>
        /// Resource fetcher
        /// </summary>
        private readonly IResourceFetcher _resourceFetcher;

        /// <summary>
        /// Entry assembly
        /// </summary>
        private readonly Assembly _entryAssembly;

        /// <summary>
        /// Copyright notice list
        /// </summary>
        private readonly List<CopyrightNotice> _copyrightNotices = new List<CopyrightNotice>
            {
                new CopyrightNotice("NLog", "BSD 3-clause \"New\" or \"Revised\" License", "NLogLicense"),
                new CopyrightNotice("Autofac", "MIT License", "AutofacLicense"),
                new CopyrightNotice("Newtonsoft.Json", "MIT License", "JsonDotNetLicence"),
                new CopyrightNotice(assemblyName: "Namotion.Reflection", "Namotion.Reflection", copyright: "Copyright © 2019 Alex Example", licence: "MIT License", resourceKey: "NamotionReflectionLicense"),
                new CopyrightNotice(assemblyName: "NJsonSchema", "NJson Schema", copyright: "Copyright © 2016 Alex Example", licence: "MIT License", resourceKey: "NJsonSchemaLicense")
            };

        /// <summary>
        /// Constructor of <see cref="AboutModel"/>
        /// </summary>
        /// <param name="productVersion">Product Version</param>
        /// <param name="resourceFetcher">Resource fetcher</param>
        /// <param name="controllers">Controller list</param>
        public AboutModel(string productVersion, IResourceFetcher resourceFetcher, IEnumerable<IControllerModel> controllers)
        {
            // The controllers enumeration is kept and is enumerated again on every DriverVersion
            // read.
            _productVersion = productVersion;
            _resourceFetcher = resourceFetcher;
            _controllerList = controllers;
            var tempEntryAssembly = Assembly.GetEntryAssembly();

            if (tempEntryAssembly != null)
            {
                _entryAssembly = tempEntryAssembly;
            }
        }

        /// <summary>
        /// Application copyright information
        /// </summary>
        public string Copyright => CopyrightNotice.GetCopyright(_entryAssembly);

        /// <summary>
        /// Product version
        /// </summary>
        public string ProductVersion => _productVersion;

        /// <summary>
        /// Driver version
        /// </summary>
        public string DriverVersion => GetDriverVersion();

        /// <summary>
        /// Copyright of packages used in the app
        /// </summary>
        public IEnumerable<ICopyrightNotice> CopyrightNotices => _copyrightNotices;


        /// <summary>
        /// Gets the driver version from controllers.
        /// </summary>
        /// <returns>
        /// Readable driver version.
        /// </returns>
        private string GetDriverVersion()
        {
            // A Vroc controller is preferred; a RaidFamily controller is used only when no Vroc
            // controller exists.
            var (driverVersion, driverFound) = FindAndFormatDriverVersion(c => c.ControllerType == RST.Types.ControllerTypeEnum.Vroc);
            if (driverFound)
            {
                return driverVersion;
            }

            (driverVersion, driverFound) = FindAndFormatDriverVersion(c => c.ControllerType == RST.Types.ControllerTypeEnum.RaidFamily);
            // When neither controller type is present, the result is the localized "unknown" text
            // from the second lookup.
            return driverVersion;
        }

        /// <summary>
        /// Checks for controller existenc by condition and formats driver version from this controller
        /// </summary>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>
        /// Information about driver and readable driver version based on controller
        /// </returns>
        private (string driverVersion, bool driverFound) FindAndFormatDriverVersion(Func<IControllerModel, bool> predicate)
        {
            // Only the first matching controller is used, even when several match.
            var controller = _controllerList.FirstOrDefault(predicate);

            if (controller.IsNotNull())
            {
                // The format is major.minor.hotfix.build, for example 8.1.0.1234.
                return ($"{controller.MajorDriverVersion}.{controller.MinorDriverVersion}.{controller.HotFixDriverVersion}.{controller.BuildDriverVersion}", true);
            }

            // The "unknown" text from resources is returned together with false, so the caller can
            // try the next controller type.
            return (_resourceFetcher.Fetch(UnknownRow), false);
        }
    }
}
