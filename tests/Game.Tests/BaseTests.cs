using System.Linq;
using CALTAVIA.Network.Objects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BaseTests
    {
        static GameObject Find(string name)
        {
            TestHost.Run(() => Start.Player.Find(name) != null, 100);
            return Start.Player.Find(name);
        }

        static void Tap(string name)
        {
            Assert.True(UICamera.Tap(Find(name)), "tap " + name);
            EngineLoop.Step();
        }

        static void Push(TestHost host, string key, string data, System.Func<bool> arrived)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
            Assert.True(TestHost.Run(arrived), key);
        }

        static void GiveResources(TestHost host, int amount)
        {
            for (int i = 1; i <= 4; i++)
                Push(host, "ResourceChange", "{\"UserId\":1,\"Resource\":\"TYPE_" + i + "\",\"NewValue\":" + amount + ",\"Timestamp\":" + GameApi.Instance.GetServerTime() + "}", () => GameApi.Instance.ResourceType4.Value == amount || i < 4);
        }

        static void Build(TestHost host, long id, string type, int slot, int level)
        {
            Push(host, "BuildingCreated", "{\"Id\":" + id + ",\"Type\":\"" + type + "\",\"Slot\":" + slot + ",\"Level\":" + level + "}", () => GameApi.Instance.Buildings.ContainsKey(id));
        }

        static void AddTask(TestHost host, long id, string type, string parameters, int seconds)
        {
            long now = GameApi.Instance.GetServerTime();
            Push(host, "TaskAdded", "{\"Id\":" + id + ",\"Type\":\"" + type + "\",\"Start\":" + now + ",\"End\":" + (now + seconds * 1000L) + ",\"Params\":" + parameters + "}", () => GameApi.Instance.Tasks.ContainsKey(id));
        }

        static string Text(string view, string label)
        {
            return UIView.ActiveViewForName(view).GetComponentsInChildren<UILabel>().First(l => l.name == label).text;
        }

        [Fact]
        public void AFreeSlotBuildsTheChosenBuildingAndShowsItsTaskWithATimer()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);

                Tap("EmptySlot_1");
                Assert.Equal("Headquarters", Text("BuildingList", "LabelName"));
                Tap("ButtonBuild");
                Assert.Equal("01/03", Text("BuildUpgrade", "LevelLabel"));
                Assert.Equal("Construct", Text("BuildUpgrade", "ViewTitle"));
                Tap("Button");
                Assert.True(TestHost.Run(() => host.Server.Requests("createBuilding").Length == 1));
                Assert.Equal("hq", (string)host.Server.Requests("createBuilding")[0]["buildingType"]);
                Assert.Equal(1, (int)host.Server.Requests("createBuilding")[0]["slotId"]);
                Assert.Null(UIView.ActiveViewForName("BuildUpgrade"));

                Build(host, 7, "hq", 1, 0);
                AddTask(host, 3, "UpgradeBuilding", "[7,1]", 60);
                Assert.NotNull(Find("hq"));
                Assert.Same(Find("EmptySlot_1").transform, Find("hq").transform.parent);
                Assert.True(TestHost.Run(() => UITaskList.Instance.TaskWidgets.ContainsKey(3)));
                var task = UITaskList.Instance.TaskWidgets[3];
                Assert.Equal("Construction Headquarters", task.TitleLabel.text);
                Assert.True(TestHost.Run(() => task.TimeLeftLabel.text.StartsWith("59s") || task.TimeLeftLabel.text == "1m"), task.TimeLeftLabel.text);
            }
        }
    }
}
