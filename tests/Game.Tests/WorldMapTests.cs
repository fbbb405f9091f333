using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class WorldMapTests
    {
        private readonly List<JObject> requests = new List<JObject>();

        private TestHost Start()
        {
            var host = new TestHost();
            host.Server.Received += request => { lock (requests) requests.Add(request); };
            host.StartGame();
            EngineLoop.Run(3);
            UISwitchMapView.Instance.Switch();
            Assert.True(TestHost.Run(() => Sent("subscribeAreas") != null));
            return host;
        }

        private JObject Sent(string action)
        {
            lock (requests) return requests.LastOrDefault(r => (string)r["action"] == action);
        }

        private static string MapEvent(string type, string area, params object[] values)
        {
            return new JObject { { "Type", "EVENT" }, { "Key", "MapEvent" }, { "MapEventType", type }, { "Data", new JObject { { "Area", area }, { "Values", JArray.FromObject(values) } } } }.ToString();
        }

        [Fact]
        public void TheWorldViewSubscribesTheAreasAroundTheCityAndShowsTheirCities()
        {
            using (var host = Start())
            {
                System.Console.WriteLine(Sent("subscribeAreas"));
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 0, "Neighbour", 3, 0, 0, false, 1));
                Assert.True(TestHost.Run(() => ClickableTile.GetActiveTile(12, 22)?.GetBuilding() != null));
                Assert.Equal("Neighbour", ClickableTile.GetActiveTile(12, 22).GetBuilding().GetName());
            }
        }
    }
}
