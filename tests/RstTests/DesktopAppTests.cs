using Autofac;
using MisaVio.Wpf.Autofac;
using Newtonsoft.Json.Linq;
using RstInterfaces.Components.Array;
using RstInterfaces.Components.Disk;
using RstInterfaces.Components.Volume;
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
    /// The desktop app as App builds it, over a state file of the stand-in; the toasts it shows are
    /// collected from standard output.
    /// </summary>
    public sealed class DesktopApp : IDisposable
    {
        private readonly TextWriter _standardOutput = Console.Out;
        private readonly StringWriter _toasts = new StringWriter();
        private readonly TextWriter _toastsWriter;

        public DesktopApp(Action<JObject> edit = null)
        {
            State = new StubState(edit);
            // Toasts come from several threads: the synchronized writer locks itself while writing.
            _toastsWriter = TextWriter.Synchronized(_toasts);
            Console.SetOut(_toastsWriter);
            Container = AutofacConfiguration.Configure();
            Main = Container.Resolve<IMainViewModel>();
        }

        public StubState State { get; }
        public IContainer Container { get; }
        public IMainViewModel Main { get; }
        public string Toasts
        {
            get
            {
                lock (_toastsWriter)
                {
                    return _toasts.ToString();
                }
            }
        }

        public ManageViewModel Manage => (ManageViewModel)Main.ManageViewModel;

        /// <summary>The storage overview, once the Manage page shows it again.</summary>
        public ManageStorageViewModel Storage => Eventually(() => Manage.SelectedContent as ManageStorageViewModel, x => x != null);

        public IVolumeViewModel Volume(string name) => Storage.Items.OfType<IArrayViewModel>().SelectMany(x => x.Volumes).SingleOrDefault(x => x.Properties.Name == name);

        public IDiskViewModel Disk(uint id) => Storage.Items.OfType<IArrayViewModel>().SelectMany(x => x.Disks)
            .Concat(Storage.Items.OfType<IDiskViewModel>()).Single(x => x.GetModel().Id == id);

        /// <summary>Runs a row's switch command and returns the screen it opens.</summary>
        public T Open<T>(System.Windows.Input.ICommand switchToView, object context)
        {
            switchToView.Execute(context);
            return (T)Manage.SelectedContent;
        }

        /// <summary>Waits for a toast whose text holds the words.</summary>
        public void AssertToast(string words)
        {
            Assert.Contains(words, Eventually(() => Toasts, x => x.Contains(words)));
        }

        public JObject Record(string list, uint id) => (JObject)State.Read()["lists"][list].Single(x => (uint)x["Id"] == id);

        public static T Eventually<T>(Func<T> read, Func<T, bool> done)
        {
            var value = read();
            for (var wait = 0; wait < 150 && !done(value); wait++)
            {
                Thread.Sleep(100);
                value = read();
            }
            return value;
        }

        public void Dispose()
        {
            // Lets a running action finish before its container goes.
            var invoker = Container.Resolve<RstInterfaces.ActivityManagement.IActionInvoker>();
            Eventually(() => invoker.IsBusy, x => !x);
            Thread.Sleep(300);
            Container.Dispose();
            Console.SetOut(_standardOutput);
            State.Dispose();
        }
    }

    public class DesktopAppTests
    {
        [Fact]
        public void ManagePageShowsTheStorageAndRescanFindsANewDisk()
        {
            using (var app = new DesktopApp())
            {
                var array = app.Storage.Items.OfType<IArrayViewModel>().Single();
                Assert.Equal("Volume_0000", array.VolumeName);
                Assert.Equal(2, array.Disks.Count);
                Assert.Equal(2, app.Storage.Items.OfType<IDiskViewModel>().Count());

                var changed = app.State.Read();
                var disk = (JObject)changed["lists"]["Disk"].Last.DeepClone();
                disk["Id"] = 5;
                disk["Model"] = "Simulated SSD 5";
                ((JArray)changed["lists"]["Disk"]).Add(disk);
                File.WriteAllText(app.State.Path, changed.ToString());
                app.Storage.RescanCommand.Execute(null);

                var disks = DesktopApp.Eventually(() => app.Storage.Items.OfType<IDiskViewModel>().ToList(), x => x.Count == 3);
                Assert.Contains(disks, x => x.Properties.ModelName == "Simulated SSD 5");
            }
        }
    }
}
