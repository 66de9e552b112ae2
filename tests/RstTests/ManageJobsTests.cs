using Newtonsoft.Json.Linq;
using RstInterfaces.Base;
using RstViewModels.Common;
using RST.Types;
using RstViewModels.RAID;
using RstInterfaces.Components.Array;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RstInterfaces.Components;
using RstInterfaces.Optane.Models;
using System.Windows.Input;
using RstViewModels.Manage;
using Xunit;

namespace RstTests
{
    /// <summary>
    /// The Manage page's jobs, from the screen's command to the stand-in and back to the page.
    /// </summary>
    public class ManageJobsTests
    {
        [Fact]
        public void DeleteVolume()
        {
            using (var app = new DesktopApp())
            {
                var delete = app.Open<DeleteVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Delete);
                delete.DeleteCommand.Execute(null);

                app.AssertToast("was deleted");
                Assert.Empty(app.State.Read()["lists"]["Volume"]);
                // Four top-level rows remain, one more than the three before, so the array row is
                // gone and its two disks now stand beside the two free ones.
                Assert.Equal(4, DesktopApp.Eventually(() => app.Storage.Items.Count, x => x == 4));
            }
        }

        [Fact]
        public void RenameVolume()
        {
            using (var app = new DesktopApp())
            {
                var rename = app.Open<RenameVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Rename);
                rename.NewName = "Data";
                rename.RenameCommand.Execute(null);

                app.AssertToast("was renamed to Data");
                // Read right after the toast, so the new name must already be stored in the record
                // with Id 1.
                Assert.Equal("Data", (string)app.Record("Volume", 1)["Name"]);
                // The row is looked up by its new name, which appears only once the page
                // refreshes.
                Assert.NotNull(DesktopApp.Eventually(() => app.Volume("Data"), x => x != null));
            }
        }
        [Fact]
        public void InitializeVolume()
        {
            // The edit marks the volume uninitialized, so the Initialize screen has work to do.
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["IsInitialized"] = false))
            {
                var initialize = app.Open<InitializeVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Initialize);
                initialize.InitializeCommand.Execute(null);

                app.AssertToast("The volume is initializing.");
                // IsInitialized turns true some time after the toast, so it is polled; the state
                // must then be Normal.
                var volume = DesktopApp.Eventually(() => app.Record("Volume", 1), x => (bool)x["IsInitialized"]);
                Assert.Equal("Normal", (string)volume["State"]);
            }
        }

        [Fact]
        public void VerifyAndRepairThenCancel()
        {
            // A long operationSeconds keeps the verify in progress while the cancel button is
            // sought.
            using (var app = new DesktopApp(state => state["operationSeconds"] = 60))
            {
                var verify = app.Open<VerifyVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Verify);
                verify.VerifyCommand.Execute(null);

                app.AssertToast("is being verified");
                Assert.Equal("VerifyingAndFix", (string)app.Record("Volume", 1)["State"]);

                // The page refreshes after the job starts; the row's cancel command must be both
                // enabled and visible before it is run.
                var actions = DesktopApp.Eventually(() => app.Volume("Volume_0000").Actions, x => x.CancelCommand.CanExecute(null) && x.IsCancelVisible);
                actions.CancelCommand.Execute(null);
                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
            }
        }
        [Fact]
        public void RebuildVolumeOntoADisk()
        {
            // A Degraded volume is what offers the Rebuild screen.
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["State"] = "Degraded"))
            {
                var rebuild = app.Open<RebuildVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Rebuild);
                // Disk 3, a free disk, is preselected as the target and the button is already on,
                // so no choice has to be made.
                Assert.Equal(3u, rebuild.SelectedDiskForRebuild.GetDiskModel().Id);
                Assert.True(rebuild.IsRebuildEnabled);
                rebuild.RebuildVolumeCommand.Execute(null);

                app.AssertToast("The rebuild started.");
                // Both values are read right after the toast: disk 3 must already belong to array
                // 1, and the array's free size must have dropped to 0.
                Assert.Equal(1u, (uint)app.Record("Disk", 3)["ArrayId"]);
                Assert.Equal(0UL, (ulong)app.Record("RaidArray", 1)["FreeSize"]);
                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
            }
        }

        [Fact]
        public void IncreaseVolumeSize()
        {
            using (var app = new DesktopApp(state =>
            {
                // The edits give a 400e9-byte volume, 200e9 free bytes in its array, and a volume
                // that may grow.
                state["lists"]["Volume"][0]["TotalSize"] = 400000000000;
                state["lists"]["RaidArray"][0]["FreeSize"] = 200000000000;
                state["lists"]["Volume"][0]["IsExpandable"] = true;
            }))
            {
                var increase = app.Open<IncreaseVolumeSizeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.IncreaseVolumeSize);
                increase.IncreaseVolumeSizeCommand.Execute(null);

                // 400e9 bytes is about 372.5 in units of 2^30, shown as 373.
                app.AssertToast("is growing from 373 GB.");
                // The volume grows by half of the 200e9 free, 400e9 + 100e9 = 500e9, while all of
                // the free size is used, as the next line checks.
                Assert.Equal(500000000000, (long)DesktopApp.Eventually(() => app.Record("Volume", 1)["TotalSize"], x => (long)x == 500000000000));
                Assert.Equal(0UL, (ulong)app.Record("RaidArray", 1)["FreeSize"]);
            }
        }

        [Fact]
        public void ChangeRaidType()
        {
            using (var app = new DesktopApp())
            {
                // The screen's class is internal: its public members are read by name.
                var change = app.Open<object>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.ChangeRaidType);
                // Reads a public property by name on the internal screen type; the cast throws if
                // the property has another type.
                T Member<T>(string name) => (T)change.GetType().GetProperty(name).GetValue(change);
                var raid0 = Member<IEnumerable<RAIDInfoViewModel>>("AvailableRaids").Single(x => x.RaidLevel == RaidLevelEnum.Raid0);
                // Selection is a command that takes the list item, not a property set, and it must
                // run before ChangeRaidTypeCommand.
                Member<ICommand>("RaidSelectedCommand").Execute(raid0);
                Member<ICommand>("ChangeRaidTypeCommand").Execute(null);

                app.AssertToast("is changing to RAID 0.");
                Assert.Equal("Raid0", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["RaidLevel"], x => (string)x == "Raid0"));
            }
        }

        [Fact]
        public void ChangeCacheModeAndBufferFlushing()
        {
            using (var app = new DesktopApp())
            {
                var cache = app.Open<ChangeCacheModeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.ChangeCacheMode);
                // Write-through is selected first to check its description; the selection then
                // moves to write-back, which is what gets applied.
                cache.RadioButtonChangedCommand.Execute(cache.CacheModeTypes.Single(x => x.Content == VolumeCachePolicyEnum.WriteThrough));
                Assert.StartsWith("Write-through:", cache.CacheModeDescription);
                cache.RadioButtonChangedCommand.Execute(cache.CacheModeTypes.Single(x => x.Content == VolumeCachePolicyEnum.WriteBackCache));
                cache.ChangeCacheModeCommand.Execute(null);
                Assert.Equal("WriteBackCache", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["CachePolicy"], x => (string)x == "WriteBackCache"));

                var actions = (RstViewModels.Components.Volume.VolumeActionsViewModel)app.Volume("Volume_0000").Actions;
                actions.WindowFlushingBufferCheck.IsChecked = false;
                actions.ChangeWindowFlushingStateCommand.Execute(null);
                Assert.False((bool)DesktopApp.Eventually(() => app.Record("Volume", 1)["WindowsFlushingEnabled"], x => !(bool)x));
                app.AssertToast("Buffer flushing is disabled.");
                // An undecided box sends nothing and reports the failure.
                actions.WindowFlushingBufferCheck.IsChecked = null;
                actions.ChangeWindowFlushingStateCommand.Execute(null);
                app.AssertToast("Buffer flushing could not be changed.");
            }
        }

        [Fact]
        public void MarkVolumeAsNormal()
        {
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["State"] = "Degraded"))
            {
                var actions = app.Volume("Volume_0000").Actions;
                // The Degraded edit is what makes Mark as normal visible on the row.
                Assert.True(actions.IsMarkAsNormalVisible);
                actions.MarkAsNormalCommand.Execute(null);

                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
                app.AssertToast("was marked as normal");
            }
        }
        [Fact]
        public void MarkDiskAsSpareThenAvailable()
        {
            // Spares are offered for SSDs and HDDs.
            using (var app = new DesktopApp(state => state["lists"]["Disk"][2]["Type"] = "SSD"))
            {
                // List index 2 is edited and disk 3 is used, which holds because the default list
                // keeps disks in Id order from 1.
                var spare = app.Open<MarkAsSpareDiskViewModel>(app.Disk(3).Actions.SwitchToViewCommand, DiskContextEnum.MarkAsSpare);
                spare.MarkAsSpareCommand.Execute(null);
                app.AssertToast("was marked as a spare");
                // Read without Eventually, so Spare must already be stored when the toast shows.
                Assert.Equal("Spare", (string)app.Record("Disk", 3)["Usage"]);

                // Mark as available appears only after the row refreshes with the spare usage.
                var actions = DesktopApp.Eventually(() => app.Disk(3).Actions, x => x.IsMarkAsAvailableVisible);
                actions.MarkAsAvailableCommand.Execute(null);
                Assert.Equal("PassThru", (string)DesktopApp.Eventually(() => app.Record("Disk", 3)["Usage"], x => (string)x == "PassThru"));
                app.AssertToast("is now available");
            }
        }

        [Fact]
        public void ClearMetadataOfADiskLeftFromAnArray()
        {
            // Index 3 is disk 4, a top-level disk, now marked ArrayMember although it is in no
            // array.
            using (var app = new DesktopApp(state => state["lists"]["Disk"][3]["Usage"] = "ArrayMember"))
            {
                var clear = app.Open<ClearMetadataViewModel>(app.Disk(4).Actions.SwitchToViewCommand, DiskContextEnum.ClearMetadata);
                clear.ClearMetadataCommand.Execute(null);

                Assert.Equal("PassThru", (string)DesktopApp.Eventually(() => app.Record("Disk", 4)["Usage"], x => (string)x == "PassThru"));
                // The toast names the disk by its model, Simulated SSD 4.
                app.AssertToast("metadata of Simulated SSD 4 was cleared");
            }
        }

        [Fact]
        public void ResetSmartAlertAndMarkDiskAsNormal()
        {
            using (var app = new DesktopApp(state =>
            {
                // Disk 3 gets a SMART alert and the triggered state, while disk 4 only gets the
                // state, so each row offers a different action.
                state["lists"]["Disk"][2]["Smart"] = true;
                state["lists"]["Disk"][2]["State"] = "SmartEventTriggered";
                state["lists"]["Disk"][3]["State"] = "SmartEventTriggered";
            }))
            {
                var actions = app.Disk(3).Actions;
                Assert.True(actions.IsSupressSmartVisible);
                actions.SuppressSmartCommand.Execute(null);

                Assert.False((bool)DesktopApp.Eventually(() => app.Record("Disk", 3)["Smart"], x => !(bool)x));
                app.AssertToast("SMART alert of");
                // The SMART event reaches the acceleration page of a system without acceleration.
                var acceleration = (RstViewModels.Optane.OptaneMainViewModel)((RstViewModels.Main.MainViewModel)app.Main).OptaneMainViewModel;
                // Model is a non-public instance property, so it is read by reflection.
                var model = (IOptaneModel)acceleration.GetType().GetProperty("Model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(acceleration);
                Assert.Equal(OptaneStatusEnum.OperationNotSupported, model.Status);
                // With no acceleration there is no fast disk, and the SMART event changes nothing
                // here.
                Assert.Null(model.FastDisk);

                var normal = app.Disk(4).Actions;
                Assert.True(normal.IsMarkDiskAsNormalVisible);
                normal.MarkDiskAsNormalCommand.Execute(null);
                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Disk", 4)["State"], x => (string)x == "Normal"));
                app.AssertToast("Simulated SSD 4 was marked as normal.");
            }
        }

        [Fact]
        public void SafeDeviceRemovalThenRestart()
        {
            using (var app = new DesktopApp(state =>
            {
                // Disk 3 becomes a boot-use acceleration module, which is what offers safe removal
                // on its row.
                state["lists"]["Disk"][2]["IsOptaneModule"] = true;
                state["lists"]["Disk"][2]["Usage"] = "RST_DISK_USAGE_BOOT";
                // A hybrid pair of two other disks has no partner for this one.
                state["lists"]["Disk"][0]["HybridNvmeDiskType"] = "Cache";
                state["lists"]["Disk"][1]["HybridNvmeDiskType"] = "Data";
            }))
            {
                var removal = app.Open<SafeDeviceRemovalViewModel>(app.Disk(3).Actions.SwitchToViewCommand, DiskContextEnum.SafeDeviceRemoval);
                Assert.True(removal.IsSafeDeviceRemovalEnabled);
                removal.SafeDeviceRemovalCommand.Execute(null);
                // The button turns off as soon as the command runs, before any result comes back.
                Assert.False(removal.IsSafeDeviceRemovalEnabled);

                var restart = DesktopApp.Eventually(() => app.Manage.SelectedContent as RestartAfterSafeDeviceRemovalViewModel, x => x != null);
                // Read without Eventually: the flag must already be off by the time the restart
                // screen shows.
                Assert.False((bool)app.Record("Disk", 3)["HDRaidSubClassCodeInRaid"]);
                DesktopApp.Wait(1000);
                // A second later the restart screen must still be the one shown, not replaced by a
                // refresh of the page.
                Assert.Same(restart, app.Manage.SelectedContent);
                restart.RebootCommand.Execute(null);
                Assert.True((bool?)DesktopApp.Eventually(() => app.State.Read()["rebootRequested"], x => x != null));
            }
        }
        [Fact]
        public void AddDiskToArray()
        {
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["RaidLevel"] = "Raid0"))
            {
                var array = app.Storage.Items.OfType<IArrayViewModel>().Single();
                var add = app.Open<AddDiskToArrayViewModel>(array.Actions.SwitchToViewCommand, ArrayContextEnum.AddDiskToArray);
                // The box is checked first and SelectionCommand runs after it, so the command sees
                // disk 3 selected.
                add.AvailableDisks.Single(x => x.Content.GetModel().Id == 3).IsChecked = true;
                add.SelectionCommand.Execute(null);
                add.AddDiskToArrayCommand.Execute(null);

                Assert.Equal(1u, (uint)DesktopApp.Eventually(() => app.Record("Disk", 3)["ArrayId"], x => (uint)x == 1));
                // The array row now lists three disks, its two earlier ones plus disk 3.
                Assert.Equal(3, DesktopApp.Eventually(() => app.Storage.Items.OfType<IArrayViewModel>().Single().Disks.Count, x => x == 3));
            }
        }

        [Fact]
        public void AddVolumeToArray()
        {
            using (var app = new DesktopApp(state =>
            {
                state["lists"]["Volume"][0]["TotalSize"] = 400000000000;
                // Half of an odd free size is no whole byte: the mirror still takes all of it.
                state["lists"]["RaidArray"][0]["FreeSize"] = 200000000001;
            }))
            {
                var array = app.Storage.Items.OfType<IArrayViewModel>().Single();
                var add = app.Open<AddVolumeToArrayViewModel>(array.Actions.SwitchToViewCommand, ArrayContextEnum.AddVolumeToArray);
                add.RaidSelectedCommand.Execute(add.AvailableRaids.Single(x => x.RaidLevel == RaidLevelEnum.Raid1));
                add.Name = "Second";
                add.AddVolumeToArrayCommand.Execute(null);

                var volume = DesktopApp.Eventually(() => app.State.Read()["lists"]["Volume"].SingleOrDefault(x => (string)x["Name"] == "Second"), x => x != null);
                // Half of 200000000001, rounded down, is 100000000000.
                Assert.Equal(100000000000, (long)volume["TotalSize"]);
                // No strip size was chosen on the screen, and 64 kB is what gets written.
                Assert.Equal("StripSize64kB", (string)volume["StripSize"]);
                Assert.Equal(0UL, (ulong)app.Record("RaidArray", 1)["FreeSize"]);
                Assert.NotNull(DesktopApp.Eventually(() => app.Volume("Second"), x => x != null));
            }
        }

        [Fact]
        public void VolumeNameTooLongIsRefusedWithItsMessage()
        {
            using (var app = new DesktopApp())
            {
                var rename = app.Open<RenameVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Rename);
                // 40 characters are more than the verifier allows.
                rename.NewName = new string('x', 40);

                // The verifier turns the button off as the name is typed, before any command could
                // run.
                Assert.False(rename.IsRenameEnabled);
                Assert.Contains("The name is too long.", rename.NameVerifier.ErrorMessage);
                // Rename never ran, so the stored name is still the old one.
                Assert.Equal("Volume_0000", (string)app.Record("Volume", 1)["Name"]);
            }
        }
    }
}
