using Newtonsoft.Json.Linq;
using RstInterfaces.Base;
using RstViewModels.Common;
using RST.Types;
using System.Linq;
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
    }
}
