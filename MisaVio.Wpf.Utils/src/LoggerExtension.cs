/*
 * Sets NLog's shared "LogPath" variable to the app's local storage folder, and logs a hardware
 * model set as one readable text block. DumpConfig goes through each controller in turn and nests
 * its Optane controllers, arrays and loose disks under it. ATAPI devices and unpopulated ports
 * follow after all controllers. Each private Dump*Info method turns one model into a single line
 * of "Name: value" pairs. The nesting shows only as leading spaces: 25 for top-level items, 27 for
 * items under a controller, and 30 for disks and volumes under an Optane controller or array.
 */
using NLog;
using RST.Types;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using IPortModel = RstInterfaces.Components.Port.IPortModel;
using IATAPIDeviceModel = RstInterfaces.Components.AtapiDevice.IATAPIDeviceModel;
using RstUtils;
using System.Linq;
using System.Text;
using Windows.Storage;
using RstInterfaces.Components.AtapiDevice;
using RstInterfaces.Components.Port;

namespace MisaVio.Wpf.Utils
{
    public static class LoggerExtension
    {
        /// <summary>
        /// The logger is returned unchanged so the call can be chained. The change is made to the
        /// global NLog configuration, so it reaches every logger whose layout reads LogPath, not
        /// just this one.
        /// </summary>
        public static Logger ConfigPath(this Logger logger)
        {
            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            LogManager.Configuration.Variables["LogPath"] = localFolder.Path;
            return logger;
        }

        /// <summary>
        /// The whole report is built in one StringBuilder and written with a single Info call, so
        /// it appears as one log entry rather than as lines mixed with other output.
        /// </summary>
        public static void DumpConfig(this ILogger logger, IModelsSet config)
        {
            const string title =
                "^*^*^*^*^*^*^^*^*^*^*^*^*^*^*^*^*^*^*^*^*^*^ HARDWARE SPECIFICATION ^*^*^*^*^*^*^^*^*^*^*^*^*^*^*^*^*^*^*^*^*^*^";

            StringBuilder hardwareSpecifications = new StringBuilder();
            // The message starts with a line break, so the title begins on its own line instead of
            // following the layout's prefix on the same line.
            hardwareSpecifications.AppendLine(string.Empty);
            hardwareSpecifications.AppendIndent(25);
            hardwareSpecifications.AppendLine(title);

            foreach (var controller in config.ControllerModels)
            {
                hardwareSpecifications.AppendLine();
                hardwareSpecifications.AppendIndent(25);
                hardwareSpecifications.AppendLine(controller.DumpControllerInfo());

                // These queries are deferred and only run when the loops below enumerate them.
                // Each model is matched to its controller by ControllerId, so a model whose
                // ControllerId matches no controller is never printed.
                var disksOnController = config.DiskModels.Where(x => x.ControllerId == controller.Id);
                var arraysOnController = config.ArrayModels.Where(x => x.ControllerId == controller.Id);
                // Optane entries come first under each controller, then arrays, then loose disks.
                var optaneControllers = config.OptaneControllerModels.Where(x => x.ControllerId == controller.Id);
                foreach (var optane in optaneControllers)
                {
                    hardwareSpecifications.AppendLine();
                    hardwareSpecifications.AppendIndent(27);
                    hardwareSpecifications.AppendLine(optane.DumpOptaneControllerInfo());

                    hardwareSpecifications.AppendIndent(27);
                    hardwareSpecifications.AppendLine(optane.OptaneStatus.DumpOptaneStatusInfo());

                    hardwareSpecifications.AppendLine();
                    // Either cache disk may be missing. A null one is skipped, so an Optane entry
                    // lists zero, one or two disks.
                    if (optane.FastDisk.IsNotNull())
                    {
                        hardwareSpecifications.AppendIndent(30);
                        hardwareSpecifications.AppendLine(optane.FastDisk.DumpDiskInfo());
                    }

                    if (optane.SlowDisk.IsNotNull())
                    {
                        hardwareSpecifications.AppendIndent(30);
                        hardwareSpecifications.AppendLine(optane.SlowDisk.DumpDiskInfo());
                    }

                }

                foreach (var array in arraysOnController)
                {
                    hardwareSpecifications.AppendLine();
                    hardwareSpecifications.AppendIndent(27);
                    hardwareSpecifications.AppendLine(array.DumpArrayInfo());

                    hardwareSpecifications.AppendLine();
                    // Member disks are listed first, then volumes, all at indent 30, so that they
                    // read as children of the array line at 27.
                    foreach (var disk in array.Disks)
                    {
                        hardwareSpecifications.AppendIndent(30);
                        hardwareSpecifications.AppendLine(disk.DumpDiskInfo());
                    }
                    foreach (var volume in array.Volumes)
                    {
                        hardwareSpecifications.AppendIndent(30);
                        hardwareSpecifications.AppendLine(volume.DumpVolumeInfo());
                    }
                }

                // Loose disks come after the arrays. Array members are left out of this list, as
                // they are shown under their array at indent 30.
                hardwareSpecifications.AppendLine();
                foreach (var disk in disksOnController)
                {
                    if (disk.Usage != DiskUsageEnum.ArrayMember) // skip array disks as we already show them in Array
                    {
                        hardwareSpecifications.AppendIndent(27);
                        hardwareSpecifications.AppendLine(disk.DumpDiskInfo());
                    }
                }
            }

            // ATAPI devices are not grouped by controller and are printed at the top indent after
            // all controllers. Their blank separator line is added only when at least one device
            // exists.
            if (!config.ATAPIDeviceModels.IsEmpty())
            {
                hardwareSpecifications.AppendLine();
                foreach (var d in config.ATAPIDeviceModels)
                {
                    hardwareSpecifications.AppendIndent(25);
                    hardwareSpecifications.AppendLine(d.DumpAtapiDeviceInfo());
                }
            }

            // Only ports whose IsPopulated is false are listed. The deferred query is evaluated
            // for the emptiness check and again for the loop.
            var portsNotPopulated = config.PortModels.Where(x => !x.IsPopulated);

            if (!portsNotPopulated.IsEmpty())
            {
                hardwareSpecifications.AppendLine();
                foreach (var port in portsNotPopulated)
                {
                    hardwareSpecifications.AppendIndent(25);
                    hardwareSpecifications.AppendLine(port.DumpPortInfo());
                }
            }

            logger.Info(hardwareSpecifications.ToString());
        }

        private static string DumpControllerInfo(this IControllerModel controller)
        {
            // The driver version is joined from four numbers with dots. For example, 17, 9, 1 and
            // 1009 print as "17.9.1.1009".
            return $"Controller Id: {controller.Id}, Type: {controller.ControllerType}, Name: {controller.Name}, DriverVersion: {controller.MajorDriverVersion}.{controller.MinorDriverVersion}.{controller.HotFixDriverVersion}.{controller.BuildDriverVersion}";
        }

        private static string DumpArrayInfo(this IArrayModel array)
        {
            return $"Array Id: {array.Id}, State: {array.State}, TotalSize: {array.TotalSize}, FreeSize: {array.FreeSize}, Number of disks: {array.NumberOfDisks}, Number of volumes: {array.NumberOfVolumes}";
        }

        private static string DumpVolumeInfo(this IVolumeModel volume)
        {
            return $"Volume Id: {volume.Id}, Level: {volume.RaidLevel}, State: {volume.State}, IsInit: {volume.IsInitialized}, IsSystem: {volume.IsSystemVolume}, TotalSize: {volume.TotalSize}";
        }

        private static string DumpDiskInfo(this IDiskModel disk)
        {
            return $"Disk Id:{disk.Id}, Type: {disk.Type}, State: {disk.State}, Usage: {disk.Usage}, TotalSize: {disk.TotalSize}, IsSystem: {disk.IsSystemDisk}, IsSSD: {disk.IsSsd}, HybridType: {disk.HybridNvmeDiskType},  Model: {disk.Model}";
        }

        private static string DumpOptaneControllerInfo(this IOptaneControllerModel optane)
        {
            // The support flags from OptaneStatus are printed on the next line by
            // DumpOptaneStatusInfo. This line only reports whether Optane is enabled, plus the
            // volume-level state.
            return $"Optane IsEnabled: {optane.OptaneStatus.IsOptaneEnabled}, ConcatState: {optane.OptaneVolumeConcatState}, IsSystem: {optane.IsSystemVolume}, InitialDataLocation: {optane.InitialDataLocation}";
        }

        private static string DumpOptaneStatusInfo(this IOptaneStatus optaneStatus)
        {
            return $"OptaneStatus CPU: {optaneStatus.IsSupported_CPU}, PCH: {optaneStatus.IsSupported_PCH}, OS: {optaneStatus.IsSupported_OS}, PreOS: {optaneStatus.IsSupported_PreOs}, PinningStatus: {optaneStatus.PinningStatus}, CurrentOperationStatus: {optaneStatus.CurrentOperationStatus}";
        }

        private static string DumpAtapiDeviceInfo(this IATAPIDeviceModel atapiDevice)
        {
            return $"ATAPIDevice Type: {atapiDevice.DeviceType}, IsExternal: {atapiDevice.IsExternal}, Model: {atapiDevice.Model}";
        }

        private static string DumpPortInfo(this IPortModel port)
        {
            return $"Port Id: {port.Id}, Type: {port.DeviceType}, IsExternal: {port.IsExternal}, IsPopulated: {port.IsPopulated}";
        }

        /// <summary>
        /// Pads with spaces only. For example, an indent of 27 puts 27 spaces before the text, two
        /// more than a controller line at 25.
        /// </summary>
        private static void AppendIndent(this StringBuilder builder, int indent)
        {
            builder.Append(new string(' ', indent));
        }
    }
}
