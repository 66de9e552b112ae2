using RST.Types;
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
            using (var app = new DesktopApp())
            {
                var raid = app.Main.RAIDViewModel;
                raid.IsSelected = true;
                var select = (RAIDSelectTypeViewModel)raid.SelectedContent;
                select.RaidSelectedCommand.Execute(select.AvailableRaids.Single(x => x.RaidLevel == RaidLevelEnum.Raid0));
                select.VolumeName = "Wizard";
                Assert.True(select.NextCommand.CanExecute(null));
                select.NextCommand.Execute(null);

                var configure = (RAIDConfigurationViewModel)raid.SelectedContent;
                foreach (var disk in configure.AvailableDisks.ToList())
                {
                    configure.SelectDiskCommand.Execute(disk);
                }
                Assert.True(configure.NextCommand.CanExecute(null));
                configure.NextCommand.Execute(null);

                var confirm = (RAIDConfirmationViewModel)raid.SelectedContent;
                confirm.CreateVolumeCommand.Execute(null);

                var volume = DesktopApp.Eventually(() => app.State.Read()["lists"]["Volume"].SingleOrDefault(x => (string)x["Name"] == "Wizard"), x => x != null);
                Assert.Equal("Raid0", (string)volume["RaidLevel"]);
                DesktopApp.Eventually(() => app.Toasts.ToString(), x => x.Contains("Volume Wizard was created."));
                Assert.NotNull(DesktopApp.Eventually(() => app.Volume("Wizard"), x => x != null));
            }
        }
    }
}
