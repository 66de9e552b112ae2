using RST.Actions;
using RST.Data;
using RST.Data.SessionData;
using RST.Event;
using RST.Types;
using RstHsaMwRpcClient;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RstTests
{
    public class DataLayerTests
    {
        [Fact]
        public void CreatedVolumeIsReadBackWithItsDisks()
        {
            using (new StubState())
            {
                var client = new RpcDataClient();
                var actions = new RstActions(() => client);
                // Both factories hand out the same client, so the read below goes through the
                // connection the action just used.
                var data = new RstData(() => client, new DataListFactory());

                var result = actions.VolumeCreateFromDisks("Data", 0, new List<uint> { 3, 4 }, 0, RaidLevelEnum.Raid0, StripSizeEnum.StripSize64kB);

                Assert.Equal(0u, result);
                var volume = data.VolumeList.Single(x => x.Name == "Data");
                Assert.Equal(RaidLevelEnum.Raid0, volume.RaidLevel);
                Assert.Equal(2000000000000UL, volume.TotalSize);
                // The filter takes every disk from Id 3 up, so the state may hold no such disk
                // outside the new volume.
                Assert.All(data.DiskList.Where(x => x.Id >= 3), x => Assert.Equal(volume.ArrayId, x.ArrayId));
                Assert.All(data.DiskList.Where(x => x.Id >= 3), x => Assert.Equal(DiskUsageEnum.ArrayMember, x.Usage));
            }
        }

        [Fact]
        public void RefusedActionsReturnAnErrorAndChangeNothing()
        {
            using (var state = new StubState())
            {
                var actions = new RstActions(() => new RpcDataClient());
                // The whole state as JSON text, so a write by any of the three refused calls shows
                // up in the compare below, whatever field it touched.
                var before = state.Read().ToString();

                Assert.NotEqual(0u, actions.VolumeDelete(99));
                Assert.NotEqual(0u, actions.MarkAsSpare(1));
                Assert.NotEqual(0u, actions.EnableOptane());
                Assert.Equal(before, state.Read().ToString());
            }
        }

        [Fact]
        public void ActionEventReachesAnotherClientDecoded()
        {
            using (new StubState())
            {
                // Created before the action runs, so the client already exists when the action's
                // event is raised.
                var events = new RpcEventClient();
                new RstActions(() => new RpcDataClient()).MarkAsSpare(3);

                var results = events.WaitOnEventBuffered(5000, 100);
                var data = new RstEventData(results.Select(x => x.eventVector).ToList(), RstEventType.ControllerEvent);

                Assert.Contains(RstEvents.DiskStateChange, data.CurrentEvents);
                Assert.Contains(RstEvents.UpdateDisk, data.CurrentEvents);
                Assert.DoesNotContain(RstEvents.VolumeAdded, data.CurrentEvents);
                // The same vectors read as custom events give nothing, so what is decoded depends
                // on the event type passed in.
                Assert.Empty(new RstEventData(results.Select(x => x.eventVector).ToList(), RstEventType.CustomEvent).CurrentEvents);
            }
        }
    }
}
