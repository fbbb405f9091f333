using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class HeroTests
    {
        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        static void Tap(string name)
        {
            Assert.True(UICamera.Tap(Start.Player.Find(name)), "tap " + name);
        }

        static T Shown<T>(UIView view) where T : Component
        {
            Assert.True(TestHost.Run(() => view.IsActive && view.gameObject.activeInHierarchy), view.name + " is not shown");
            return view.GetComponent<T>();
        }

        static Newtonsoft.Json.Linq.JObject Sent(TestHost host, string action, int count = 1)
        {
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count), action + " was not sent");
            return (Newtonsoft.Json.Linq.JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        static void Shows(string text, UILabel label)
        {
            TestHost.Run(() => label.text == text);
            Assert.Equal(text, label.text);
        }

        [Fact]
        public void TheOverviewShowsTheHeroAndASkillIsLearnedAndMaximisedFromTheTree()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "HeroXpUpdated", "{\"NewValue\":1500,\"OldValue\":0}");
                Push(host, "HeroSkillPointsUpdated", "{\"NewValue\":3,\"OldValue\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Hero.Points == 3));

                Tap("MainMenuButtonHero");
                var overview = Shown<UIHeroOverview>(UIViewManager.Instance.HeroView);
                Assert.Same(overview.HeroLevel.gameObject, GameObject.Find("/UI Root/HeroOverview/Content/ContentMain/XPLevel/LabelLevel"));
                Shows("Level 1", overview.HeroLevel);
                Shows(GameApi.Instance.PlayerName, overview.HeroNameLabel);
                Shows("Total XP: 1500", overview.ProgressLabelXpTotal);

                Tap("ButtonHeroSkills");
                var tree = Shown<UIResearchView>(UIViewManager.Instance.HeroResearchOverview);
                Shows("Skill points left: 3", tree.PointsLeftLabel);
                UIResearchEntry entry = null;
                Assert.True(TestHost.Run(() => (entry = tree.GetComponentsInChildren<UIResearchEntry>().FirstOrDefault(e => e.ResearchKey == "melee_attack")) != null));
                Shows("00/03", entry.LevelLabel);
                Assert.True(UICamera.Tap(entry.gameObject));
                var details = Shown<UIResearchDetailModal>(tree.DetailModal);
                Shows("Melee attack", details.NameLabel);
                Shows("00/03", details.LevelLabel);

                Tap("ButtonLearnSkill");
                Assert.Equal("melee_attack", (string)Sent(host, "learnHeroSkill")["key"]);
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":1,\"OldValue\":0}");
                Shows("01/03", details.LevelLabel);
                Shows("01/03", entry.LevelLabel);
                Shows("+ 2%", details.EffectCurrent);

                Tap("ButtonMaxSkill");
                Assert.True((bool)Sent(host, "learnHeroSkill", 2)["maximise"]);
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":3,\"OldValue\":1}");
                Shows("Max", entry.LevelLabel);
                Assert.False(details.ButtonUpgrade.isEnabled);
                Shows("Highest level", details.ButtonUpgradeText);

                Tap("ButtonResetSkillsGold");
                Assert.True((bool)Sent(host, "resetHeroSkills")["useCredits"]);
                Tap("ButtonResetSkillsItem");
                Assert.Null(Sent(host, "resetHeroSkills", 2)["useCredits"]);

                Tap("CloseHeroResearchOverview");
                Tap("MainMenuButtonHero");
                Assert.True(TestHost.Run(() => overview.ModifierTable.GetComponentsInChildren<UIModifierWidget>().Length == 1));
                UIModifierWidget modifier = overview.ModifierTable.GetComponentInChildren<UIModifierWidget>();
                Shows("Melee attack", modifier.ModifierNameLabel);
                Assert.Equal(6, modifier.ActiveModifier.Value);
            }
        }
    }
}
