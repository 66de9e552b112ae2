using Autofac;
using MisaVio.Wpf.Autofac;
using Newtonsoft.Json.Linq;
using RstInterfaces.Components.Array;
using RstInterfaces.Components.Disk;
using RstInterfaces.Main;
using RstViewModels.Manage;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace RstTests
{
    /// <summary>
    /// The desktop app's jobs through the view models of its own container, over the stand-in.
    /// </summary>
    public class DesktopAppTests
    {
        internal static ManageStorageViewModel Storage(IMainViewModel main) =>
            (ManageStorageViewModel)((ManageViewModel)main.ManageViewModel).SelectedContent;

        internal static T Eventually<T>(Func<T> read, Func<T, bool> done)
        {
            var value = read();
            for (var wait = 0; wait < 100 && !done(value); wait++)
            {
                Thread.Sleep(100);
                value = read();
            }
            return value;
        }

        [Fact]
        public void ManagePageShowsTheStorageAndRescanFindsANewDisk()
        {
            using (var state = new StubState())
            using (var container = AutofacConfiguration.Configure())
            {
                var main = container.Resolve<IMainViewModel>();

                var array = Storage(main).Items.OfType<IArrayViewModel>().Single();
                Assert.Equal("Volume_0000", array.VolumeName);
                Assert.Equal(2, array.Disks.Count);
                Assert.Equal(2, Storage(main).Items.OfType<IDiskViewModel>().Count());

                var changed = state.Read();
                var disk = (JObject)changed["lists"]["Disk"].Last.DeepClone();
                disk["Id"] = 5;
                disk["Model"] = "Simulated SSD 5";
                ((JArray)changed["lists"]["Disk"]).Add(disk);
                File.WriteAllText(state.Path, changed.ToString());
                Storage(main).RescanCommand.Execute(null);

                var disks = Eventually(() => Storage(main).Items.OfType<IDiskViewModel>().ToList(), x => x.Count == 3);
                Assert.Contains(disks, x => x.Properties.ModelName == "Simulated SSD 5");
            }
        }
    }
}
