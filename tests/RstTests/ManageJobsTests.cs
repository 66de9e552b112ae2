using Newtonsoft.Json.Linq;
using RstInterfaces.Base;
using RstViewModels.Common;
using RST.Types;
using RstViewModels.RAID;
using System.Collections.Generic;
using System.Linq;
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

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("was deleted"));
                Assert.Empty(app.State.Read()["lists"]["Volume"]);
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

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("was renamed to Data"));
                Assert.Equal("Data", (string)app.Record("Volume", 1)["Name"]);
                Assert.NotNull(DesktopApp.Eventually(() => app.Volume("Data"), x => x != null));
            }
        }
        [Fact]
        public void InitializeVolume()
        {
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["IsInitialized"] = false))
            {
                var initialize = app.Open<InitializeVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Initialize);
                initialize.InitializeCommand.Execute(null);

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("The volume is initializing."));
                var volume = DesktopApp.Eventually(() => app.Record("Volume", 1), x => (bool)x["IsInitialized"]);
                Assert.Equal("Normal", (string)volume["State"]);
            }
        }

        [Fact]
        public void VerifyAndRepairThenCancel()
        {
            using (var app = new DesktopApp(state => state["operationSeconds"] = 60))
            {
                var verify = app.Open<VerifyVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Verify);
                verify.VerifyCommand.Execute(null);

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("is being verified"));
                Assert.Equal("VerifyingAndFix", (string)app.Record("Volume", 1)["State"]);

                var actions = DesktopApp.Eventually(() => app.Volume("Volume_0000").Actions, x => x.CancelCommand.CanExecute(null) && x.IsCancelVisible);
                actions.CancelCommand.Execute(null);
                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
            }
        }
        [Fact]
        public void RebuildVolumeOntoADisk()
        {
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["State"] = "Degraded"))
            {
                var rebuild = app.Open<RebuildVolumeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.Rebuild);
                Assert.Equal(3u, rebuild.SelectedDiskForRebuild.GetDiskModel().Id);
                rebuild.RebuildVolumeCommand.Execute(null);

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("The rebuild started."));
                Assert.Equal(1u, (uint)app.Record("Disk", 3)["ArrayId"]);
                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
            }
        }

        [Fact]
        public void IncreaseVolumeSize()
        {
            using (var app = new DesktopApp(state =>
            {
                state["lists"]["Volume"][0]["TotalSize"] = 400000000000;
                state["lists"]["RaidArray"][0]["FreeSize"] = 200000000000;
                state["lists"]["Volume"][0]["IsExpandable"] = true;
            }))
            {
                var increase = app.Open<IncreaseVolumeSizeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.IncreaseVolumeSize);
                increase.IncreaseVolumeSizeCommand.Execute(null);

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("is growing"));
                Assert.Equal(500000000000, (long)DesktopApp.Eventually(() => app.Record("Volume", 1)["TotalSize"], x => (long)x == 500000000000));
            }
        }

        [Fact]
        public void ChangeRaidType()
        {
            using (var app = new DesktopApp())
            {
                // The screen's class is internal: its public members are read by name.
                var change = app.Open<object>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.ChangeRaidType);
                T Member<T>(string name) => (T)change.GetType().GetProperty(name).GetValue(change);
                var raid0 = Member<IEnumerable<RAIDInfoViewModel>>("AvailableRaids").Single(x => x.RaidLevel == RaidLevelEnum.Raid0);
                Member<ICommand>("RaidSelectedCommand").Execute(raid0);
                Member<ICommand>("ChangeRaidTypeCommand").Execute(null);

                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("is changing to"));
                Assert.Equal("Raid0", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["RaidLevel"], x => (string)x == "Raid0"));
            }
        }

        [Fact]
        public void ChangeCacheModeAndBufferFlushing()
        {
            using (var app = new DesktopApp())
            {
                var cache = app.Open<ChangeCacheModeViewModel>(app.Volume("Volume_0000").Actions.SwitchToViewCommand, VolumeContextEnum.ChangeCacheMode);
                cache.RadioButtonChangedCommand.Execute(cache.CacheModeTypes.Single(x => x.Content == VolumeCachePolicyEnum.WriteBackCache));
                cache.ChangeCacheModeCommand.Execute(null);
                Assert.Equal("WriteBackCache", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["CachePolicy"], x => (string)x == "WriteBackCache"));

                var actions = (RstViewModels.Components.Volume.VolumeActionsViewModel)app.Volume("Volume_0000").Actions;
                actions.WindowFlushingBufferCheck.IsChecked = false;
                actions.ChangeWindowFlushingStateCommand.Execute(null);
                Assert.False((bool)DesktopApp.Eventually(() => app.Record("Volume", 1)["WindowsFlushingEnabled"], x => !(bool)x));
                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("Buffer flushing is disabled."));
            }
        }

        [Fact]
        public void MarkVolumeAsNormal()
        {
            using (var app = new DesktopApp(state => state["lists"]["Volume"][0]["State"] = "Degraded"))
            {
                var actions = app.Volume("Volume_0000").Actions;
                Assert.True(actions.IsMarkAsNormalVisible);
                actions.MarkAsNormalCommand.Execute(null);

                Assert.Equal("Normal", (string)DesktopApp.Eventually(() => app.Record("Volume", 1)["State"], x => (string)x == "Normal"));
                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("was marked as normal"));
            }
        }
    }
}
