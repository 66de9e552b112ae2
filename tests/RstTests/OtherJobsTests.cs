/*
 * Drives the desktop app's screens through their view models inside a DesktopApp, which is built
 * over an editable JSON state. A test sets a view-model property or executes a command, then polls
 * with DesktopApp.Eventually until either the state read back or a view-model value matches,
 * because the changes land asynchronously. Some tests also change process-wide things: PATH, a
 * file in the temp folder, or a per-user registry value. They undo these in finally blocks, so a
 * failing assertion does not leak into other tests. AddAcceleration is shared state setup for the
 * acceleration and pinning tests.
 */
using Autofac;
using MisaVio.Wpf.Utils;
using Newtonsoft.Json.Linq;
using RstInterfaces.Application;
using RstViewModels.About;
using RstViewModels.Informations;
using RstViewModels.Optane;
using RstViewModels.Pinning;
using RST.Types;
using RstViewModels.Settings;
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using RstInterfaces.Pinning;
using System.Threading;
using RstInterfaces.RAID;
using RstViewModels.RAID;
using System.Linq;
using Xunit;

namespace RstTests
{
    /// <summary>
    /// The desktop app's other screens: the volume wizard, acceleration, performance, settings,
    /// information notes, about and pinning.
    /// </summary>
    public class OtherJobsTests
    {
        [Fact]
        public void CreateVolumeWithTheWizard()
        {
            // A level without a default strip size keeps the wizard's strip choice.
            using (var app = new DesktopApp(state => state["lists"]["RaidType"][1]["DefaultStripSizeSSD"] = state["lists"]["RaidType"][1]["DefaultStripSizeMix"] = new JArray()))
            {
                // Selecting the RAID tab sets its SelectedContent to the first step of the wizard.
                // Each later step is read back from SelectedContent after a command moves the
                // wizard on.
                var raid = app.Main.RAIDViewModel;
                raid.IsSelected = true;
                var select = (RAIDSelectTypeViewModel)raid.SelectedContent;
                select.RaidSelectedCommand.Execute(select.AvailableRaids.Single(x => x.RaidLevel == RaidLevelEnum.Raid1));
                // An empty name must disable Next; a non-empty one enables it again.
                select.VolumeName = "";
                Assert.False(select.NextCommand.CanExecute(null));
                select.VolumeName = "Wizard";
                Assert.True(select.NextCommand.CanExecute(null));
                select.NextCommand.Execute(null);

                var configure = (RAIDConfigurationViewModel)raid.SelectedContent;
                // ToList copies the disks first, so selecting them cannot disturb the loop even if
                // selecting changes AvailableDisks.
                foreach (var disk in configure.AvailableDisks.ToList())
                {
                    configure.SelectDiskCommand.Execute(disk);
                }
                Assert.True(configure.NextCommand.CanExecute(null));
                configure.NextCommand.Execute(null);

                // Back returns to the configuration, which keeps the disks.
                ((RAIDConfirmationViewModel)raid.SelectedContent).BackCommand.Execute(null);
                // Back replaced SelectedContent, so the configuration screen is fetched again
                // before Next is called on it.
                configure = (RAIDConfigurationViewModel)raid.SelectedContent;
                configure.NextCommand.Execute(null);
                var confirm = (RAIDConfirmationViewModel)raid.SelectedContent;
                confirm.CreateVolumeCommand.Execute(null);

                // SingleOrDefault yields null until the created volume appears in the state, which
                // is what Eventually waits past.
                var volume = DesktopApp.Eventually(() => app.State.Read()["lists"]["Volume"].SingleOrDefault(x => (string)x["Name"] == "Wizard"), x => x != null);
                Assert.Equal("Raid1", (string)volume["RaidLevel"]);
                app.AssertToast("Volume Wizard was created.");
                // The volume must also show up in the app's own volume models, not only in the raw
                // state.
                Assert.NotNull(DesktopApp.Eventually(() => app.Volume("Wizard"), x => x != null));
            }
        }
        [Fact]
        public void LinkPowerManagementOffAndOn()
        {
            using (var app = new DesktopApp())
            {
                var performance = app.Main.PerformanceViewModel;
                Assert.True(performance.IsLPMOn);

                // Turning the switch off must reach the state's LPMStatus. Waiting for the switch
                // to be enabled again lets the first change finish before the second one starts.
                performance.IsLPMOn = false;
                Assert.False((bool)DesktopApp.Eventually(() => app.State.Read()["lists"]["SystemInfo"][0]["LPMStatus"], x => !(bool)x));
                DesktopApp.Eventually(() => performance.IsLPMSwitchEnabled, x => x);
                Assert.False(performance.IsLPMOn);

                performance.IsLPMOn = true;
                Assert.True((bool)DesktopApp.Eventually(() => app.State.Read()["lists"]["SystemInfo"][0]["LPMStatus"], x => (bool)x));
            }
        }

        [Fact]
        public void SettingsRebuildOnHotPlugAndNotificationSettings()
        {
            // A unique temp folder keeps parallel or repeated runs from sharing the handler
            // script.
            var folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                // Stands for the system's handler of the notification settings page.
                var handler = Path.Combine(folder, SettingsOpener.NotificationSettingsUri);
                // The shell script creates a file named after itself plus ".opened", so the test
                // can see that it ran. Its file name is the settings URI, so it stands in for the
                // command the app runs for that URI.
                File.WriteAllText(handler, "#!/bin/sh\ntouch \"$0.opened\"\n");
                // The script must be executable, and the folder is put first on PATH so it is
                // found before anything else with that name.
                Process.Start("chmod", "+x " + handler).WaitForExit();
                Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);

                using (var app = new DesktopApp())
                {
                    var settings = (SettingsViewModel)app.Main.SettingsViewModel;
                    // Rebuild on hot plug starts off. Turning it on must set RohiEnabled in the
                    // first Controller record, and the property must read back as true.
                    Assert.False(settings.IsAutomaticRebuildOnHotPlugEnabled);

                    settings.IsAutomaticRebuildOnHotPlugEnabled = true;
                    Assert.True((bool)DesktopApp.Eventually(() => app.Record("Controller", 0)["RohiEnabled"], x => (bool)x));
                    Assert.True(DesktopApp.Eventually(() => settings.IsAutomaticRebuildOnHotPlugEnabled, x => x == true));

                    settings.OpenNotificationsSettings.Execute(null);
                    Assert.True(DesktopApp.Eventually(() => File.Exists(handler + ".opened"), x => x));
                }
            }
            finally
            {
                // PATH is restored before the folder is deleted, so the process never keeps a
                // search path to a missing folder.
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }
        [Fact]
        public void InformationNotesNextPreviousAndDontShowAgain()
        {
            const string pushNotifications = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\PushNotifications";
            // Writing 0 to ToastEnabled turns the user's notifications off, which makes one of the
            // two information notes due. The value is set back to 1 in the finally block.
            Microsoft.Win32.Registry.SetValue(pushNotifications, "ToastEnabled", 0);
            try
            {
                // Notifications are off, and an accelerated hybrid pair would run faster in
                // performance mode: both notes are due.
                using (var app = new DesktopApp(state =>
                {
                    // The third disk record becomes an NVMe memory module and the fourth a SATA
                    // disk. Paired by handles 3 and 4 with Performance recommended over the
                    // current Default cache mode, they make the second note due.
                    state["lists"]["Disk"][2]["HybridNvmeDiskType"] = "NVMe";
                    state["lists"]["Disk"][2]["IsOptaneModule"] = true;
                    state["lists"]["Disk"][3]["HybridNvmeDiskType"] = "Sata";
                    state["lists"]["OptaneDiskPair"] = new JArray(new JObject
                    {
                        ["FastDiskHandle"] = 3, ["SlowDiskHandle"] = 4, ["OptaneDiskPairStatus"] = "Connected",
                        ["FileCacheModeCurrent"] = "Default", ["FileCacheModeRecommended"] = "Performance",
                        ["FileCacheModeSupported"] = new JArray("Default", "Performance"), ["ActionsRequired"] = new JArray(),
                    });
                }))
                {
                    var notes = (InformationViewModel)app.Main.InformationViewModel;
                    // With two notes, Previous is disabled on the first. The display index is
                    // one-based: Next shows note 2, which is the last, so the close button
                    // appears.
                    Assert.Equal(2, notes.NumberOfNotes);
                    Assert.False(notes.PreviousCommand.CanExecute(null));

                    notes.NextCommand.Execute(null);
                    Assert.Equal(2, notes.CurrentNoteDisplayIndex);
                    Assert.True(notes.IsCloseButtonVisible);
                    notes.PreviousCommand.Execute(null);
                    Assert.Equal(1, notes.CurrentNoteDisplayIndex);

                    // Clearing the check first means that setting it to true is a real change,
                    // which the settings then record as the info window being disabled.
                    notes.DontShowWindowCheck = false;
                    notes.DontShowWindowCheck = true;
                    Assert.False(app.Container.Resolve<IApplicationSettings>().CheckIsInfoWindowEnabled());
                }
                using (var app = new DesktopApp())
                {
                    // A fresh app reads the stored choice back as checked, and then clears it
                    // again.
                    Assert.True(((InformationViewModel)app.Main.InformationViewModel).DontShowWindowCheck);
                    ((InformationViewModel)app.Main.InformationViewModel).DontShowWindowCheck = false;
                }
            }
            finally
            {
                Microsoft.Win32.Registry.SetValue(pushNotifications, "ToastEnabled", 1);
            }
        }
        [Fact]
        public void AboutAndLicenceDetails()
        {
            using (var app = new DesktopApp())
            {
                var about = (AboutViewModel)app.Main.AboutViewModel;
                var application = (AboutApplicationViewModel)about.SelectedContent;
                // The driver version comes from the stub state, while the product version only has
                // to be four dot-separated numbers.
                Assert.Equal("19.5.0.1000", application.DriverVersion);
                Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", application.ProductVersion);

                // Opening the Autofac notice's licence swaps SelectedContent to the licence
                // screen, and Back returns to the application screen.
                var notice = application.CopyrightNotices.Single(x => x.FullName == "Autofac");
                Assert.StartsWith("6.5.0", notice.Version);
                application.ShowLicenceDetailsCommand.Execute(notice);
                var licence = (LicenceDetailsViewModel)about.SelectedContent;
                Assert.Equal("Autofac", licence.Name);
                Assert.StartsWith("Permission is hereby granted", licence.LicenceText);
                licence.BackCommand.Execute(null);
                Assert.IsType<AboutApplicationViewModel>(about.SelectedContent);
            }
        }
        /// <summary>An acceleration-capable system: disk 3 is a memory module that can accelerate disk 4.</summary>
        internal static void AddAcceleration(JObject state, string dataLocation = "NoOptane")
        {
            // The third disk record is marked as the memory module. Its handle 3 is the fast disk
            // and handle 4 the accelerated one, in both the info and the pair records.
            state["lists"]["Disk"][2]["IsOptaneModule"] = true;
            state["lists"]["OptaneInfo"] = new JArray(new JObject
            {
                ["ControllerID"] = 0, ["InitialDataLocation"] = dataLocation, ["OperationStatus"] = "NotInProgress",
                ["VolumeConcatState"] = "Normal", ["PinningStatus"] = "Available", ["IsSupported"] = true, ["IsSupported_CPU"] = true,
                ["IsSupported_PCH"] = true, ["IsSupported_OS"] = true, ["IsSupported_Feature"] = true,
                ["FastDiskHandle"] = 3, ["AcceleratedDiskHandle"] = 4,
            });
            // The pair is Valid when no data location is set, and Concatenated for any other
            // location, for example "DataOnSlow".
            state["lists"]["OptaneDiskPair"] = new JArray(new JObject
            {
                ["FastDiskHandle"] = 3, ["SlowDiskHandle"] = 4, ["OptaneDiskPairStatus"] = dataLocation == "NoOptane" ? "Valid" : "Concatenated",
                ["FileCacheModeSupported"] = new JArray(), ["ActionsRequired"] = new JArray(),
            });
        }

        [Fact]
        public void AccelerationEnableDisableAndRestart()
        {
            using (var app = new DesktopApp(state => AddAcceleration(state)))
            {
                var acceleration = (OptaneMainViewModel)((RstViewModels.Main.MainViewModel)app.Main).OptaneMainViewModel;
                // With the default "NoOptane" location, the acceleration screen opens on the
                // enable view, which offers exactly the pair with fast disk 3.
                var enable = (OptaneEnableViewModel)acceleration.CurrentChildViewModel;
                var pair = enable.DiskPairs.Single();
                Assert.Equal(3u, pair.FastDisk.Id);

                enable.EnableCommand.Execute(null);
                // Enabling moves the data location to "DataOnSlow", and the screen then changes to
                // the disable confirmation.
                Assert.Equal("DataOnSlow", (string)DesktopApp.Eventually(() => app.State.Read()["lists"]["OptaneInfo"][0]["InitialDataLocation"], x => (string)x == "DataOnSlow"));
                var disable = DesktopApp.Eventually(() => acceleration.CurrentChildViewModel as OptaneDisableConfirmationViewModel, x => x != null);
                // The enabling action checks the new pair after its event wait, which polls twice a second.
                DesktopApp.Wait(1500);
                // Enabling again from the earlier screen fails and shows the screen of the status.
                enable.EnableCommand.Execute(pair);
                disable = DesktopApp.Eventually(() => acceleration.CurrentChildViewModel as OptaneDisableConfirmationViewModel, x => x != null);

                // Disabling returns the location to "NoOptane", and the screen goes back to the
                // enable view.
                disable.DisableCommand.Execute(null);
                Assert.Equal("NoOptane", (string)DesktopApp.Eventually(() => app.State.Read()["lists"]["OptaneInfo"][0]["InitialDataLocation"], x => (string)x == "NoOptane"));
                Assert.NotNull(DesktopApp.Eventually(() => acceleration.CurrentChildViewModel as OptaneEnableViewModel, x => x != null));

                // The restart command only has to leave a rebootRequested entry in the state.
                acceleration.RebootCommand.Execute(null);
                Assert.True((bool?)DesktopApp.Eventually(() => app.State.Read()["rebootRequested"], x => x != null));
            }
        }
        [Fact]
        public void PinAndUnpinApplicationsFilesAndFolders()
        {
            // The application and the file are created in a unique temp folder, which is also
            // pinned as a folder and is deleted in the finally block.
            var folder = Path.Combine(Path.GetTempPath(), "pinning-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var application = Path.Combine(folder, "tool.exe");
            var file = Path.Combine(folder, "data.txt");
            File.WriteAllText(application, "application");
            File.WriteAllText(file, "data");
            try
            {
                // AddAcceleration is called with "DataOnSlow", so the pair is Concatenated for
                // this test.
                using (var app = new DesktopApp(state => AddAcceleration(state, "DataOnSlow")))
                {
                    var main = (RstViewModels.Main.MainViewModel)app.Main;
                    var applications = (PinningAppViewModel)main.PinningAppViewModel;
                    applications.PinApplicationCommand.Execute(application);
                    // The screens swap their lists under a lock on the list.
                    List<IPinnedItem> Read(ICollection<IPinnedItem> list) { lock (list) return list.ToList(); }
                    // The pinned application appears asynchronously; SingleOrDefault stays null
                    // until it does, and also while more than one item is listed.
                    var pinned = DesktopApp.Eventually(() => Read(applications.PinnedApplications).SingleOrDefault(), x => x != null);
                    Assert.Equal(application, pinned.FilePath);
                    applications.UnPinApplicationCommand.Execute(pinned);
                    Assert.Empty(DesktopApp.Eventually(() => Read(applications.PinnedApplications), x => x.Count == 0));

                    var files = (PinningFilesAndFoldersViewModel)main.PinningFilesAndFoldersViewModel;
                    // PinFileCommand takes an array of paths and PinFolderCommand a single path,
                    // so both items are pinned with one call each.
                    files.PinFileCommand.Execute(new[] { file });
                    files.PinFolderCommand.Execute(folder);
                    var items = DesktopApp.Eventually(() => Read(files.PinnedItems), x => x.Count == 2);
                    Assert.Contains(items, x => x.FilePath == file);
                    files.UnPinCommand.Execute(items.Single(x => x.FilePath == file));
                    var left = DesktopApp.Eventually(() => Read(files.PinnedItems), x => x.Count == 1);
                    // After the file is unpinned only the folder remains, and its path must match
                    // exactly, with an ordinal comparison.
                    Assert.Equal(folder, Assert.Single(left).FilePath, StringComparer.Ordinal);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
