/*
 * Builds a plain-text report of the machine and its storage in two parallel forms: one with
 * English labels and values, one localized. The data comes from CIM queries and the supplied RST
 * data. The constructor does all the gathering, first system-wide rows, then a block per
 * controller followed by that controller's disks. Every row passes through the two-argument Add,
 * which appends to both lists together, so the lists stay equal in length and order. GetEnglish
 * and ToString then render one list each, one element per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RstMailServiceUtils.Cim;
using Microsoft.Management.Infrastructure;
using RstInterfaces.MailService;
using RST.Data.SessionData;
using RstInterfaces.Report;
using RstInterfaces.Utils;
using RST.Types;

namespace SyvaRex.Report
{
    public class SystemReport
    {
        private IMailServiceResourceFetcher _resourceFetcher;
        private IRstData _rstData;
        private ICimHelper _cimHelper;
        /// <summary>
        /// English rows, read by GetEnglish. Index i here is the English twin of index i in the
        /// localized list, because only Add(element, localizedElement) changes either list.
        /// </summary>
        private List<ISystemReportElement> _systemReportElements;
        private List<ISystemReportElement> _systemReportElementsLocalized;

        /// <summary>
        /// All data is gathered here, so the CIM queries run at construction and the report text is
        /// fixed afterwards. System rows come before controller rows because of the order of these
        /// two calls.
        /// </summary>
        public SystemReport(IRstData rstData, IMailServiceResourceFetcher resourceFetcher, ICimHelper cimHelper)
        {
            _rstData = rstData;
            _resourceFetcher = resourceFetcher;
            _cimHelper = cimHelper;
            _systemReportElements = new List<ISystemReportElement>();
            _systemReportElementsLocalized = new List<ISystemReportElement>();
            GetSystemData(_rstData.SystemInfoList);
            GetControllersData(_rstData.ControllerList);
        }

        /// <summary>
        /// A default SystemReportElement has a null label and value, and its ToString renders that
        /// as an empty line, which separates sections.
        /// </summary>
        private void AddEmptyLine()
        {
            Add(new SystemReportElement(), new SystemReportElement());
        }

        /// <summary>
        /// Numbers use one value string in both rows; only the label is looked up twice, in English
        /// and in the current language.
        /// </summary>
        private void Add(SystemReportCategory category, ResourceKeys label, uint value)
        {
            string valueString = value.ToString();
            string labelEnglish = _resourceFetcher.FetchEnglish(label);
            string labelLocalized = _resourceFetcher.Fetch(label);

            Add(new SystemReportElement(category, labelEnglish, valueString),
                new SystemReportElement(category, labelLocalized, valueString));
        }

        private void Add(SystemReportCategory category, ResourceKeys label, ulong value)
        {
            string valueString = value.ToString();
            string labelEnglish = _resourceFetcher.FetchEnglish(label);
            string labelLocalized = _resourceFetcher.Fetch(label);

            Add(new SystemReportElement(category, labelEnglish, valueString),
                new SystemReportElement(category, labelLocalized, valueString));
        }

        /// <summary>
        /// Enum values are translated through resource lookup, unlike numbers and plain strings.
        /// </summary>
        private void Add(SystemReportCategory category, ResourceKeys label, Enum value)
        {
            string valueEnglish = _resourceFetcher.GetEnumStringEnglish(value);
            string valueLocalized = _resourceFetcher.GetEnumString(value);

            Add(category, label, valueEnglish, valueLocalized);
        }


        /// <summary>
        /// Booleans become the YES or NO resource text in each language.
        /// </summary>
        private void Add(SystemReportCategory category, ResourceKeys label, bool value)
        {
            string valueEnglish = value ? _resourceFetcher.FetchEnglish(ResourceKeys.YES) : _resourceFetcher.FetchEnglish(ResourceKeys.NO);
            string valueLocalized = value ? _resourceFetcher.Fetch(ResourceKeys.YES) : _resourceFetcher.Fetch(ResourceKeys.NO);

            Add(category, label, valueEnglish, valueLocalized);
        }

        /// <summary>
        /// String values such as model or serial text go through untranslated; only the label
        /// differs between the two rows.
        /// </summary>
        private void Add(SystemReportCategory category, ResourceKeys label, string value)
        {
            string labelEnglish = _resourceFetcher.FetchEnglish(label);
            string labelLocalized = _resourceFetcher.Fetch(label);

            Add(new SystemReportElement(category, labelEnglish, value),
                new SystemReportElement(category, labelLocalized, value));
        }

        /// <summary>
        /// Overload for values that differ by language; the enum and bool overloads end up here.
        /// </summary>
        private void Add(SystemReportCategory category, ResourceKeys label, string valueEnglish, string value)
        {
            string labelEnglish = _resourceFetcher.FetchEnglish(label);
            string labelLocalized = _resourceFetcher.Fetch(label);

            Add(new SystemReportElement(category, labelEnglish, valueEnglish),
                new SystemReportElement(category, labelLocalized, value));
        }

        /// <summary>
        /// The only place either list grows, which keeps the two reports row-for-row aligned.
        /// </summary>
        private void Add(ISystemReportElement element, ISystemReportElement localizedElement)
        {
            _systemReportElements.Add(element);
            _systemReportElementsLocalized.Add(localizedElement);
        }

        /// <summary>
        /// Emits rows in this order: OS, computer, CPU, BIOS, LPM status per system entry, driver
        /// version, then a blank line. Each CIM instance gets its own rows, so two processor
        /// instances produce two processor-name rows.
        /// </summary>
        private void GetSystemData(IEnumerable<ISystemInfo> systemList)
        {
            var osInfo = GetOsInfo();
            foreach (var osTuple in osInfo)
            {
                // Item1 is caption plus architecture. Item3 is the numeric OSLanguage code,
                // written as a number and not translated.
                Add(SystemReportCategory.Generic, ResourceKeys.OsProfile, osTuple.Item1);
                Add(SystemReportCategory.Generic, ResourceKeys.OsVersion, osTuple.Item2);
                Add(SystemReportCategory.Generic, ResourceKeys.OsLanguageCode, osTuple.Item3);
            }

            var systemInfo = GetSystemInfo();
            foreach (var systemTuple in systemInfo)
            {
                Add(SystemReportCategory.Generic, ResourceKeys.PcName, systemTuple.Item1);
                Add(SystemReportCategory.Generic, ResourceKeys.PcManufacturer, systemTuple.Item2);
                Add(SystemReportCategory.Generic, ResourceKeys.PcModel, systemTuple.Item3);
            }
            
            var cpuArray = GetCpuInfo();
            foreach (var cpu in cpuArray)
            {
                Add(SystemReportCategory.Generic, ResourceKeys.PcProcessorName, cpu);
            }

            var biosArray = GetBiosInfo();
            foreach (var bios in biosArray)
            {
                Add(SystemReportCategory.Generic, ResourceKeys.PcBios, bios);
            }

            foreach (var system in systemList)
            {
                Add(SystemReportCategory.Controller, ResourceKeys.PcLpmStatus, system.LPMStatus);
            }

            // Reads _rstData.ControllerList directly rather than taking the list as a parameter.
            Add(SystemReportCategory.Generic, ResourceKeys.DriverVersion, GetDriverVersion(_rstData.ControllerList));
            AddEmptyLine();
        }
        /// <summary>
        /// For each controller, writes the summary rows and a blank line. It then writes one block
        /// per disk whose ControllerId matches the controller's Id, each block followed by a blank
        /// line.
        /// </summary>
        private void GetControllersData(IEnumerable<IController> controllerList)
        {
            foreach (var controller in controllerList)
            {
                Add(SystemReportCategory.Controller, ResourceKeys.CONTROLLER, controller.Name);
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerType, GetControllerFromHashSet(controller.ControllerFlags));
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerTotalDisks, controller.TotalDisksSupported);
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerTotalVolumes, controller.TotalVolumesSupported);
                // Both counts run over every disk in _rstData.DiskList. A disk counts when its
                // Usage shares any bit with the requested flag.
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerTotalNumberOfDisksInRAID, GetNumberOfDisksByUsage(_rstData.DiskList, DiskUsageEnum.DU_DATA_DISK));
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerTotalNumberOfDisksInVolume, GetNumberOfDisksByUsage(_rstData.DiskList, DiskUsageEnum.DU_BOOT_DISK));
                Add(SystemReportCategory.Controller, ResourceKeys.ControllerRohiEnabled, controller.RohiEnabled == true);

                // Vendor and device IDs are optional. When present, they print as uppercase hex
                // with a 0x prefix; for example, 4660 gives 0x1234.
                if (controller.VendorId.HasValue)
                {
                    Add(SystemReportCategory.Controller, ResourceKeys.ControllerVendorId, string.Format("0x{0:X}", controller.VendorId));
                }

                if (controller.DeviceId.HasValue)
                {
                    Add(SystemReportCategory.Controller, ResourceKeys.ControllerDeviceId, string.Format("0x{0:X}", controller.DeviceId));
                }

                AddEmptyLine();

                // A controller with no matching disks still gets its summary block, just with no
                // disk blocks after it.
                var disks = GetDisksByControllerId(controller.Id);
                foreach (var disk in disks)
                {
                    // The address text is built from localized resources, and the string overload
                    // copies it into both the English row and the localized row.
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskAddress, GetDiskAddress(disk));
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskState, disk.State);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskType, disk.Type);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskSize, disk.TotalSize);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskLogicalSectorSize, disk.LogicalSectorSize);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskPhysicalSectorSize, disk.PhysicalSectorSize);
                    Add(SystemReportCategory.Controller, ResourceKeys.IsBoot, disk.IsSystemDisk);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskUsage, disk.Usage);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskModel, disk.Model);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskSerialNumber, disk.SerialNumber);
                    Add(SystemReportCategory.Controller, ResourceKeys.ControllerSerialNumber, disk.ControllerSerialNumber);
                    Add(SystemReportCategory.Controller, ResourceKeys.DiskFirmwareVersion, disk.FirmwareVersion);
                    Add(SystemReportCategory.Controller, ResourceKeys.HmbSupported, disk.IsHmbSupported == true);

                    AddEmptyLine();
                }
            }
        }

        /// <summary>
        /// Online disks show the not-applicable text for both controller and port. Any other state
        /// prints DiskAddressController and DiskAddressPort; for example, controller 0 and port 2
        /// give the CONTROLLER text, " 0, ", the PORT text, " 2".
        /// </summary>
        private string GetDiskAddress(IDisk disk)
        {
            if (disk.State == DiskStateEnum.DS_ONLINE_DISK)
            {
                return _resourceFetcher.Fetch(ResourceKeys.CONTROLLER) + " " + _resourceFetcher.Fetch(ResourceKeys.NotApplicable)
                    + ", " + _resourceFetcher.Fetch(ResourceKeys.PORT) + " " + _resourceFetcher.Fetch(ResourceKeys.NotApplicable);
            }
            else
            {
                return $"{_resourceFetcher.Fetch(ResourceKeys.CONTROLLER)} {disk.DiskAddressController}, " +
                       $"{_resourceFetcher.Fetch(ResourceKeys.PORT)} {disk.DiskAddressPort}";
            }
        }

        /// <summary>
        /// Takes the first controller whose ControllerType has the VMD or RAID bit set and joins
        /// its four version parts with dots, e.g. 18, 7, 6, 1004 gives "18.7.6.1004". With no such
        /// controller, it returns the enum member name of NotApplicable rather than its resource
        /// text.
        /// </summary>
        private string GetDriverVersion(IEnumerable<IController> controllers)
        {
            var controller = controllers.FirstOrDefault(x => (x.ControllerType & (ControllerTypeEnum.CTRL_TYPE_RST_VMD | ControllerTypeEnum.CTRL_TYPE_RST_RAID)) != 0);

            if (controller == null)
                return ResourceKeys.NotApplicable.ToString();

            return $"{controller.MajorDriverVersion}.{controller.MinorDriverVersion}.{controller.BuildDriverVersion}.{controller.HotFixDriverVersion}";
        }

        /// <summary>
        /// Reads Name, Manufacturer and Model from each computer-system instance, one tuple per
        /// instance. GetSystemData consumes this list when building the report rows.
        /// </summary>
        public IEnumerable<(string, string, string)> GetSystemInfo()
        {
            var systemList = new List<(string, string, string)>();

            var CimInstances = _cimHelper.EnumerateSystemInstances();
            foreach (var cimInstance in CimInstances)
            {
                var pcName = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Name");
                var pcManufacturer = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Manufacturer");
                var pcModel = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Model");

                systemList.Add((pcName, pcManufacturer, pcModel));
            }

            return systemList;
        }

        /// <summary>
        /// Caption and OSArchitecture are joined with a space into one profile string. Version and
        /// the numeric language code are kept separate.
        /// </summary>
        private IEnumerable<(string, string, uint)> GetOsInfo()
        {
            var osList = new List<(string, string, uint)>();

            var CimInstances = _cimHelper.EnumerateOsInstances();
            foreach (var cimInstance in CimInstances)
            {
                var osProfile = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Caption");
                var osArchitecture = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("OSArchitecture");
                var osVersion = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Version");
                var osLanguage = cimInstance.CimInstanceProperties.GetPropertyValueAs<uint>("OSLanguage");

                osList.Add((osProfile + " " + osArchitecture, osVersion, osLanguage));
            }

            return osList;
        }

        private IEnumerable<string> GetCpuInfo()
        {
            var cpuList = new List<string>();

            var CimInstances = _cimHelper.EnumerateCpuInstances();
            foreach (var cimInstance in CimInstances)
            {
                var cpu = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Name");
                cpuList.Add(cpu);
            }

            return cpuList;
        }

        /// <summary>
        /// Joins Manufacturer and SMBIOSBIOSVersion with a space, one string per BIOS instance.
        /// </summary>
        private IEnumerable<string> GetBiosInfo()
        {
            var biosList = new List<string>();

            var CimInstances = _cimHelper.EnumerateBiosInstances();
            foreach (var cimInstance in CimInstances)
            {
                var vendor = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("Manufacturer");
                var version = cimInstance.CimInstanceProperties.GetPropertyValueAs<string>("SMBIOSBIOSVersion");

                biosList.Add(vendor + " " + version);
            }

            return biosList;
        }

        /// <summary>
        /// The count is cast to uint so the numeric Add overload formats it.
        /// </summary>
        private uint GetNumberOfDisksByUsage(IEnumerable<IDisk> diskList, DiskUsageEnum diskUsageEnums)
        {
            var filteredList = diskList.Where(x => (x.Usage & diskUsageEnums) != 0);
            return (uint)filteredList.Count();
        }

        /// <summary>
        /// Returns a deferred LINQ query, evaluated when the disk loop in GetControllersData
        /// enumerates it.
        /// </summary>
        private IEnumerable<IDisk> GetDisksByControllerId(uint controllerId)
        {
            return _rstData.DiskList.Where(x => x.ControllerId == controllerId);
        }

        /// <summary>
        /// A set with exactly one flag reports that flag. An empty set or one with several flags
        /// reports Unknown, which is then translated as an enum value.
        /// </summary>
        private ControllerFlagsEnum GetControllerFromHashSet(HashSet<ControllerFlagsEnum> controllerFlags)
        {
            return controllerFlags.Count == 1 ? controllerFlags.First() : ControllerFlagsEnum.Unknown;
        }

        /// <summary>
        /// Each element goes on its own line via AppendLine; separator elements yield blank lines.
        /// </summary>
        public string GetEnglish()
        {
            StringBuilder result = new StringBuilder();

            foreach (var item in _systemReportElements)
            {
                result.AppendLine(item.ToString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Renders the localized list, so ToString returns the report in the current language.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            foreach (var item in _systemReportElementsLocalized)
            {
                result.AppendLine(item.ToString());
            }

            return result.ToString();
        }
    }
}
