/*
 * Shared state for controller models: identity, four-part driver version, optional flags and a
 * feature set that derived classes fill. ControllerModel.Update, for example, assigns
 * _supportedFeatures from the controller record.
 */
using System;
using System.Collections.Generic;
using RST.Types;
using RstInterfaces.Components;
using RstUtils;

namespace CyteVia.Components
{
    public abstract class BaseControllerModel
    {
        /// <summary>
        /// A derived class must assign this before IsFeatureSupported is called, because the lookup
        /// reads it directly.
        /// </summary>
        protected HashSet<ControllerFeaturesEnum> _supportedFeatures;

        public uint Id { get; protected set; }
        public string Name { get; protected set; }
        public uint ControllerScsiHost { get; protected set; }
        public ControllerTypeEnum ControllerType { get; protected set; }
        /// <summary>
        /// The driver version is kept as four separate parts: major, minor, hotfix and build.
        /// </summary>
        public int MajorDriverVersion { get; protected set; }
        public int MinorDriverVersion { get; protected set; }
        public int HotFixDriverVersion { get; protected set; }
        public int BuildDriverVersion { get; protected set; }
        public bool IsDisposed { get; protected set; }

        // Could be null
        public bool? ROHIEnabled { get; protected set; }

        // Could be null
        public bool? IsVMDRemapScheduled { get; protected set; }

        // Could be null
        public IEnumerable<ControllerFlagsEnum> Flags { get; protected set; }

        public ushort? VendorId { get; protected set; }
        public ushort? DeviceId { get; protected set; }

        /// <summary>
        /// Check if the controller has the feature you're asking
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public virtual bool IsFeatureSupported(ControllerFeaturesEnum feature)
        {
            return _supportedFeatures.Contains(feature);
        }

        /// <summary>
        /// It is virtual so a derived class can supply its own; ControllerModel overrides it and
        /// raises it at the end of Update.
        /// </summary>
        public virtual event EventHandler Updated;
    }
}
