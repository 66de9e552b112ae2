/*
 * Checks the rules of actions, the action invoker, the event awaiter and the verifiers against
 * objects resolved from the app's real Autofac container. Each test first creates a StubState,
 * sometimes with a lambda that edits its JSON state, and then builds the container from
 * AutofacConfiguration. The using blocks unwind in reverse order, so the container is disposed
 * before the StubState. The tests then work only through resolved interfaces: they invoke actions,
 * wait on events, or call verifiers on disk and volume models.
 */
using Autofac;
using MisaVio.Wpf.Autofac;
using Newtonsoft.Json.Linq;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Verifiers;
using RstUtils.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace RstTests
{
    /// <summary>
    /// Rules of the models, actions and verifiers, through the classes the app's container builds.
    /// </summary>
    public class ModelRulesTests
    {
        /// <summary>
        /// Calls the resolved factory for a fresh disk list and picks the disk with the given id;
        /// Single throws if no disk, or more than one, has that id.
        /// </summary>
        private static IDiskModel Disk(IContainer container, uint id) => container.Resolve<Func<IEnumerable<IDiskModel>>>()().Single(x => x.Id == id);

        [Fact]
        public async Task NonZeroActionResultSurfacesAsItsErrorCode()
        {
            using (new StubState())
            using (var container = AutofacConfiguration.Configure())
            {
                var invoker = container.Resolve<IActionInvoker>();

                // The test expects deleting volume 99 to give a non-zero action result.
                // ThrowsAnyAsync also accepts subclasses of HsaExceptionBase, so only the error
                // code carried by the exception is pinned down.
                var error = await Assert.ThrowsAnyAsync<HsaExceptionBase>(() => invoker.InvokeAction(() => invoker.Actions.VolumeDelete(99)));

                Assert.Equal(ErrorCode.InternalError, error.ErrorCode);
            }
        }

        [Fact]
        public async Task BusyInvokerRefusesASecondAction()
        {
            using (new StubState())
            using (var container = AutofacConfiguration.Configure())
            {
                var invoker = container.Resolve<IActionInvoker>();
                var release = new ManualResetEventSlim();
                // The first action blocks on the event and is not awaited, so the invoker stays
                // busy until release is set.
                var first = invoker.InvokeAction(() => { release.Wait(); return 0; });

                // A second InvokeAction while busy must throw, whereas TryInvokeAction reports the
                // refusal as false instead of throwing.
                var error = await Assert.ThrowsAnyAsync<HsaExceptionBase>(() => invoker.InvokeAction(() => 0));
                Assert.False(await invoker.TryInvokeAction(() => 0));
                Assert.True(invoker.IsBusy);
                // Setting the event lets the blocked action return 0; without it the await on
                // first would never complete.
                release.Set();
                await first;

                Assert.Equal(ErrorCode.Unknown_Error, error.ErrorCode);
                Assert.False(invoker.IsBusy);
            }
        }

        [Fact]
        public async Task AnAwaiterReceivesItsEventOnEachWait()
        {
            using (new StubState())
            using (var container = AutofacConfiguration.Configure())
            {
                var awaiter = container.Resolve<IEventAsyncAwaiter>();
                var actions = container.Resolve<IActionInvoker>().Actions;
                // The event worker opens its client on its own thread.
                await Task.Delay(500);
                // Running twice shows that a second wait gets its own event and does not reuse the
                // one that completed the first wait.
                foreach (var disk in new uint[] { 3, 4 })
                {
                    // The wait is started before the action, so an event raised while the action
                    // runs cannot be missed.
                    var wait = awaiter.WaitOnEvent(RST.Event.RstEvents.UpdateDisk, false);
                    actions.MarkAsSpare(disk);
                    Assert.True(await wait);
                }
            }
        }

        [Fact]
        public void ActionMissingFromSupportedActionsIsNotSupported()
        {
            // Removes every supported action whose name starts with "VolumeDelete6" from the first
            // SystemInfo record. ToList copies the matches first, because removing tokens while
            // the Where query still enumerates the JArray would change the array mid-enumeration.
            using (new StubState(state => ((JArray)state["lists"]["SystemInfo"][0]["SupportedActions"]).Where(x => ((string)x).StartsWith("VolumeDelete6")).ToList().ForEach(x => x.Remove())))
            using (var container = AutofacConfiguration.Configure())
            {
                var actions = container.Resolve<IVolumeActions>();

                Assert.False(actions.DeleteVolumeAction.IsSupported);
                Assert.True(actions.RenameVolumeAction.IsSupported);
            }
        }

        [Fact]
        public void VerifiersGateVolumeCreationSparesAndRebuild()
        {
            using (new StubState(state =>
            {
                // A degraded volume is what lets the rebuild verifier accept it. The fourth disk
                // record is made an SSD.
                state["lists"]["Volume"][0]["State"] = "Degraded";
                state["lists"]["Disk"][3]["Type"] = "SSD";
            }))
            using (var container = AutofacConfiguration.Configure())
            {
                var diskForRaid = container.ResolveKeyed<IVerifier<IDiskModel>>(VerifiersEnum.DiskForRaid);
                var spare = container.ResolveKeyed<IVerifier<IDiskModel>>(VerifiersEnum.MarkAsSpare);
                var rebuild = container.ResolveKeyed<IVerifier<IVolumeModel>>(VerifiersEnum.VolumeRebuild);
                var volume = container.Resolve<Func<IEnumerable<IVolumeModel>>>()().Single();

                // The same verifier accepts disk 3 but refuses disk 1, and the spare verifier
                // accepts disk 4 but refuses disk 1. Each check resolves a fresh model from the
                // edited state.
                Assert.True(diskForRaid.Validate(Disk(container, 3)));
                Assert.False(diskForRaid.Validate(Disk(container, 1)));
                Assert.True(spare.Validate(Disk(container, 4)));
                Assert.False(spare.Validate(Disk(container, 1)));
                Assert.True(rebuild.Validate(volume));
            }
        }
    }
}
