/*
 * Builds the real desktop app through AutofacConfiguration on the test's own thread and drives its
 * view models as the screens would. Dispatcher plays the WPF UI thread: it becomes the thread's
 * SynchronizationContext and queues what the app posts. The queue runs only while a test waits
 * through DesktopApp.Wait or Eventually, so every check on async work must poll. DesktopApp sets
 * up the dispatcher, the state stub, the redirected Console.Out that gathers toasts and the
 * container, and Dispose tears them down. The tests cover template keys, a failed start-up check
 * and the Manage page's first view and rescan.
 */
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
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace RstTests
{
    /// <summary>
    /// The UI thread as WPF's dispatcher runs it: what the app awaits on the test's thread continues
    /// there, in order, while the test waits; an exception that would end the app fails the test.
    /// </summary>
    public sealed class Dispatcher : SynchronizationContext
    {
        /// <summary>
        /// Posted callbacks wait here until Run takes them, one at a time and in the order posted,
        /// on the thread that calls Run.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the thread's
        /// context before the constructor replaces it, and Close can put it back.
        /// </summary>
        private readonly SynchronizationContext _previous = Current;

        public Dispatcher()
        {
            // Installs itself on the constructing thread only; an await started on that thread
            // captures this context and posts its continuation into the queue.
            SetSynchronizationContext(this);
            AppDomain.CurrentDomain.UnhandledException += Unhandled;
        }

        public Exception Error { get; private set; }

        /// <summary>
        /// Send is not overridden, so a Send runs its callback at once on the caller's thread and
        /// never enters the queue.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => _queue.Add((callback, state));

        /// <summary>
        /// Returns itself, so a copy taken by the framework posts into this same queue rather than
        /// a fresh one.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs what was posted for the given time.</summary>
        public void Run(int milliseconds)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The loop ends at the time limit or at the first error, whether a callback threw it
            // or another thread reported it as unhandled.
            while (watch.ElapsedMilliseconds < milliseconds && Error == null)
            {
                // Waits at most for the time left: Run(100) after 30 ms waits up to 70 ms.
                // Math.Min turns an overrun into 0, since a negative timeout would wait forever or
                // throw.
                if (_queue.TryTake(out var item, milliseconds - (int)Math.Min(milliseconds, watch.ElapsedMilliseconds)))
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        // Kept rather than rethrown, so the loop stops and Assert.Null reports it;
                        // items posted later stay queued.
                        Error = e;
                    }
                }
            }
            // Error is never cleared, so after one failure every later Run fails at once.
            Assert.Null(Error);
        }

        public void Close()
        {
            // Must run on the thread that built the dispatcher, because SetSynchronizationContext
            // changes only the current thread's context.
            AppDomain.CurrentDomain.UnhandledException -= Unhandled;
            SetSynchronizationContext(_previous);
        }

        /// <summary>
        /// Keeps the first error, so a later unhandled exception does not replace it; the handler
        /// may run on any thread.
        /// </summary>
        private void Unhandled(object sender, UnhandledExceptionEventArgs e) => Error = Error ?? (Exception)e.ExceptionObject;
    }

    /// <summary>
    /// The desktop app as App builds it, over a state file of the stand-in, on the test's thread as
    /// its UI thread; the toasts it shows are collected from standard output.
    /// </summary>
    public sealed class DesktopApp : IDisposable
    {
        /// <summary>
        /// Captured before the constructor redirects Console.Out, so both the failure path and
        /// Dispose can restore it.
        /// </summary>
        private readonly TextWriter _standardOutput = Console.Out;
        private readonly StringWriter _toasts = new StringWriter();
        private readonly TextWriter _toastsWriter;
        /// <summary>
        /// Field initializers run before the constructor body, so this dispatcher is already
        /// current while the state and the container are made.
        /// </summary>
        private readonly Dispatcher _dispatcher = new Dispatcher();

        public DesktopApp(Action<JObject> edit = null)
        {
            State = new StubState(edit);
            // Toasts come from several threads: the synchronized writer locks itself while writing.
            _toastsWriter = TextWriter.Synchronized(_toasts);
            // From here every Console.Out write, such as the toast stub's Show, lands in _toasts.
            Console.SetOut(_toastsWriter);
            try
            {
                Container = AutofacConfiguration.Configure();
                Main = Container.Resolve<IMainViewModel>();
            }
            catch
            {
                // When the constructor throws, the caller gets no object to dispose, so each
                // change made so far is undone here, the dispatcher included.
                _dispatcher.Close();
                Console.SetOut(_standardOutput);
                State.Dispose();
                throw;
            }
        }

        public StubState State { get; }
        public IContainer Container { get; }
        public IMainViewModel Main { get; }
        public string Toasts
        {
            get
            {
                // Taking the writer's own lock keeps a read from seeing a toast that another
                // thread is half way through writing.
                lock (_toastsWriter)
                {
                    return _toasts.ToString();
                }
            }
        }

        public ManageViewModel Manage => (ManageViewModel)Main.ManageViewModel;

        /// <summary>The storage overview, once the Manage page shows it again.</summary>
        public ManageStorageViewModel Storage => Eventually(() => Manage.SelectedContent as ManageStorageViewModel, x => x != null);

        /// <summary>
        /// Searches only the volumes inside arrays. SingleOrDefault gives null while no volume has
        /// the name, which callers poll for with Eventually, and throws if two share it.
        /// </summary>
        public IVolumeViewModel Volume(string name) => Storage.Items.OfType<IArrayViewModel>().SelectMany(x => x.Volumes).SingleOrDefault(x => x.Properties.Name == name);

        /// <summary>
        /// Disks are gathered both from inside arrays and from the top level, so a disk is found
        /// whether or not it belongs to an array; Single throws if the Id is missing or repeated.
        /// </summary>
        public IDiskViewModel Disk(uint id) => Storage.Items.OfType<IArrayViewModel>().SelectMany(x => x.Disks)
            .Concat(Storage.Items.OfType<IDiskViewModel>()).Single(x => x.GetModel().Id == id);

        /// <summary>Runs a row's switch command and returns the screen it opens.</summary>
        public T Open<T>(System.Windows.Input.ICommand switchToView, object context)
        {
            switchToView.Execute(context);
            // Read straight after Execute, so the command must set SelectedContent synchronously;
            // the cast throws if another screen opened.
            return (T)Manage.SelectedContent;
        }

        /// <summary>Waits for a toast whose text holds the words.</summary>
        public void AssertToast(string words)
        {
            // Eventually returns the last text even when it times out, so the failing Contains
            // then shows every toast that was collected.
            Assert.Contains(words, Eventually(() => Toasts, x => x.Contains(words)));
        }

        /// <summary>
        /// Looks the record up in what State.Read returns; Single throws unless exactly one record
        /// of the list has the Id.
        /// </summary>
        public JObject Record(string list, uint id) => (JObject)State.Read()["lists"][list].Single(x => (uint)x["Id"] == id);

        /// <summary>Reads until done, for 15 s at most; the UI thread runs while it waits.</summary>
        public static T Eventually<T>(Func<T> read, Func<T, bool> done)
        {
            var value = read();
            // read runs once before any wait, so a value that is already done returns at once.
            // Otherwise up to 150 waits of 100 ms follow, and the last value is returned even if
            // it is not done, leaving the caller's assert to fail.
            for (var wait = 0; wait < 150 && !done(value); wait++)
            {
                Wait(100);
                value = read();
            }
            return value;
        }

        public static void Wait(int milliseconds)
        {
            // On the dispatcher's thread the wait runs queued continuations, so work the app
            // awaits can finish; on any other thread it only sleeps.
            if (SynchronizationContext.Current is Dispatcher dispatcher)
            {
                dispatcher.Run(milliseconds);
            }
            else
            {
                Thread.Sleep(milliseconds);
            }
        }

        public void Dispose()
        {
            try
            {
                // Lets a running action finish before its container goes.
                var invoker = Container.Resolve<RstInterfaces.ActivityManagement.IActionInvoker>();
                // Polled through Eventually so that the UI queue keeps running while the action
                // finishes.
                Eventually(() => invoker.IsBusy, x => !x);
                // Runs the queue 300 ms more, so continuations posted as the action ends still run
                // before the container goes.
                Wait(300);
            }
            finally
            {
                // In finally, so the teardown happens even if waiting fails: first the dispatcher,
                // then the container and Console.Out, and the state last, after everything that
                // could still read it.
                _dispatcher.Close();
                Container.Dispose();
                Console.SetOut(_standardOutput);
                State.Dispose();
            }
        }
    }

    public class DesktopAppTests
    {
        [Fact]
        public void EveryStorageRowHasTheTemplatesItNames()
        {
            using (var app = new DesktopApp())
            {
                // Collects every x:Key of Screens.xaml beside the test binaries; the rows must
                // name only keys found there.
                var keys = System.Xml.Linq.XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Screens.xaml")).Descendants()
                    .Select(x => (string)x.Attribute(System.Xml.Linq.XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))).ToList();
                // Top-level rows plus each array's volumes and disks. The default state gives one
                // array and two disks at the top, and one volume and two disks inside the array,
                // so 3 + 1 + 2 = 6.
                var rows = app.Storage.Items.Concat(app.Storage.Items.OfType<IArrayViewModel>().SelectMany(x => x.Volumes.Cast<object>().Concat(x.Disks))).ToList();
                Assert.Equal(6, rows.Count);

                foreach (var row in rows)
                {
                    // GetProperty gives null for a row type without the property, and GetValue
                    // then throws, so every row must have both names.
                    Assert.Contains((string)row.GetType().GetProperty("DataTemplateResourcesName").GetValue(row), keys);
                    Assert.Contains((string)row.GetType().GetProperty("PropertiesTemplateResourcesName").GetValue(row), keys);
                }
            }
        }

        [Fact]
        public void AFailedStartUpCheckShowsItsErrorAndBuildsNoApp()
        {
            using (new StubState(state => state["connectionError"] = 1))
            {
                var messages = new List<(string Caption, string Text)>();
                // Configure returns no container when the check fails, yet
                // AutofacConfiguration.Container is still set, so it is disposed next.
                Assert.Null(AutofacConfiguration.Configure((sender, message) => messages.Add(message)));
                AutofacConfiguration.Container.Dispose();

                Assert.Equal("Error", messages.Single().Caption);
                Assert.Contains("The storage service rejected the request.", messages.Single().Text);
                Assert.Contains("The application will close", messages.Single().Text);
            }
        }

        [Fact]
        public void ManagePageShowsTheStorageAndRescanFindsANewDisk()
        {
            using (var app = new DesktopApp())
            {
                var array = app.Storage.Items.OfType<IArrayViewModel>().Single();
                Assert.Equal("Volume_0000", array.VolumeName);
                Assert.Equal("The storage system is working normally.", app.Storage.StatusViewModel.StatusMessage);
                // The array row holds two disks and two more stand at the top level, so the state
                // starts with four disks.
                Assert.Equal(2, array.Disks.Count);
                Assert.Equal(2, app.Storage.Items.OfType<IDiskViewModel>().Count());

                var changed = app.State.Read();
                // The last disk record is cloned so that the new one has every field; only its Id
                // and Model are changed.
                var disk = (JObject)changed["lists"]["Disk"].Last.DeepClone();
                disk["Id"] = 5;
                disk["Model"] = "Simulated SSD 5";
                ((JArray)changed["lists"]["Disk"]).Add(disk);
                // The file is rewritten directly, behind the app's back, and only Rescan makes the
                // app read it again.
                File.WriteAllText(app.State.Path, changed.ToString());
                app.Storage.RescanCommand.Execute(null);

                // Three top-level disks: the two free before plus disk 5, whose cloned record puts
                // it in no array.
                var disks = DesktopApp.Eventually(() => app.Storage.Items.OfType<IDiskViewModel>().ToList(), x => x.Count == 3);
                Assert.Contains(disks, x => x.Properties.ModelName == "Simulated SSD 5");
                // Pinning is asked for on its page only: a system without acceleration starts with no error.
                Assert.DoesNotContain("Error code", app.Toasts);
            }
        }
    }
}
