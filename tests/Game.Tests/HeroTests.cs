/*
 * Tests for the hero features: the overview screen, the skill tree, renaming and portraits, the
 * level-up and wanted pop-ups, detention, and active-skill slots. Each test works through UI taps
 * and server events. The tests check two sides: the request the client sends, as recorded by
 * host.Server, and the UI's reaction to the event pushed afterwards. The server's reply arrives
 * only as a separately pushed event, except for the one error reply set up with PushOnRequest. The
 * static helpers make each step wait: Tap runs a frame first, Shown waits for a view, Sent waits
 * for a request, and Shows and Notified wait for a label text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Same collection as CoreTests, so tests from the two classes never overlap.
    /// </summary>
    [Collection("EngineLoop")]
    public class HeroTests
    {
        /// <summary>
        /// Same envelope as in CoreTests. Data must be valid JSON and the key is not escaped.
        /// </summary>
        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        /// <summary>
        /// Runs one engine frame before looking up the object, so whatever the previous action
        /// opened has had a frame to appear. The failure message names the object that could not be
        /// tapped.
        /// </summary>
        static void Tap(string name)
        {
            EngineLoop.Step();
            Assert.True(UICamera.Tap(Start.Player.Find(name)), "tap " + name);
        }

        /// <summary>
        /// Requires both the view's own active flag and the object being active in its hierarchy,
        /// because a view can count as active while a parent is still hidden. Returns the component
        /// T from the view's object.
        /// </summary>
        static T Shown<T>(UIView view) where T : Component
        {
            Assert.True(TestHost.Run(() => view.IsActive && view.gameObject.activeInHierarchy), view.name + " is not shown");
            return view.GetComponent<T>();
        }

        /// <summary>
        /// Gives the player one of the item, using the current PlayerId so the change applies to
        /// this player, and waits until the inventory counts it. It then walks through the
        /// inventory tabs to the item's cell. The tap on the cell's UseButton is retried inside Run
        /// because the cell can exist before its button is tappable.
        /// </summary>
        static void UseOwnedItem(TestHost host, string key)
        {
            Push(host, "ItemChange", "{\"UserId\":" + GameApi.Instance.PlayerId + ",\"Key\":\"" + key + "\",\"NewValue\":1,\"OldValue\":0}");
            Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount(key) == 1));
            Tap("MainMenuButtonInventory");
            Tap("TabMyItems");
            Tap("TabSpecial");
            GameObject cell = null;
            Assert.True(TestHost.Run(() => (cell = Start.Player.Find(key)) != null));
            Assert.True(TestHost.Run(() => UICamera.Tap(cell.transform.Find("UseButton").gameObject)));
        }

        static void Notified(string text)
        {
            // Searches every UILabel in the scene for the exact text, and reports the text on
            // failure.
            Assert.True(TestHost.Run(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(label => label.text == text)), text);
        }

        static Newtonsoft.Json.Linq.JObject Sent(TestHost host, string action, int count = 1)
        {
            // Waits until at least `count` requests for the action are recorded, then returns the
            // Params of the count-th one, counting from 1. For example, count 2 picks the second
            // request.
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count), action + " was not sent");
            return (Newtonsoft.Json.Linq.JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        static void Shows(string text, UILabel label)
        {
            // The wait's result is ignored on purpose: Assert.Equal then reports the expected and
            // actual text instead of a bare false.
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
                // Pins the level label to its place in the hierarchy under the HeroOverview root.
                Assert.Same(overview.HeroLevel.gameObject, GameObject.Find("/UI Root/HeroOverview/Content/ContentMain/XPLevel/LabelLevel"));
                Shows("Level 1", overview.HeroLevel);
                Shows(GameApi.Instance.PlayerName, overview.HeroNameLabel);
                Shows("Total XP: 1500", overview.ProgressLabelXpTotal);
                Shows("0 / 1,000", overview.ProgressLabelXp);

                Tap("ButtonHeroSkills");
                var tree = Shown<UIResearchView>(UIViewManager.Instance.HeroResearchOverview);
                Shows("3 points left", tree.PointsLeftLabel);
                UIResearchEntry entry = null;
                // Skill entries are found by ResearchKey, waiting until the tree has created them.
                Assert.True(TestHost.Run(() => (entry = tree.GetComponentsInChildren<UIResearchEntry>().FirstOrDefault(e => e.ResearchKey == "melee_attack")) != null));
                Shows("00/03", entry.LevelLabel);
                Assert.True(UICamera.Tap(entry.gameObject));
                var details = Shown<UIResearchDetailModal>(tree.DetailModal);
                Shows("Melee attack", details.NameLabel);
                Shows("00/03", details.LevelLabel);

                Tap("ButtonLearnSkill");
                Assert.Equal("melee_attack", (string)Sent(host, "learnHeroSkill")["key"]);
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":1,\"OldValue\":0}");
                // One pushed update refreshes both the detail modal and the tree entry.
                Shows("01/03", details.LevelLabel);
                Shows("01/03", entry.LevelLabel);
                Shows("+ 2%", details.EffectCurrent);

                Tap("ButtonMaxSkill");
                // The maximise request is the second learnHeroSkill request sent in this test.
                Assert.True((bool)Sent(host, "learnHeroSkill", 2)["maximise"]);
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":3,\"OldValue\":1}");
                // At level 3 of 3, the entry reads "Max level" and the upgrade button is disabled.
                Shows("Max level", entry.LevelLabel);
                Assert.False(details.ButtonUpgrade.isEnabled);
                Shows("Max level", details.ButtonUpgradeText);

                Tap("ButtonResetSkillsGold");
                // The gold reset sends useCredits true.
                Assert.True((bool)Sent(host, "resetHeroSkills")["useCredits"]);
                Tap("ButtonResetSkillsItem");
                // The item reset omits useCredits; JObject's indexer yields null for an absent
                // key.
                Assert.Null(Sent(host, "resetHeroSkills", 2)["useCredits"]);
                // Using the reset item from the inventory first asks for confirmation. The third
                // reset request also carries no useCredits, and the skill tree closes.
                UseOwnedItem(host, "hero_skill_reset");
                Shown<UIView>(UIViewManager.Instance.ModalConfirmation);
                Tap("ButtonConfirm");
                Assert.Null(Sent(host, "resetHeroSkills", 3)["useCredits"]);
                Assert.True(TestHost.Run(() => !UIViewManager.Instance.HeroResearchOverview.IsActive));

                Tap("MainMenuButtonHero");
                // No event undoing the skills was pushed, so melee attack stays at level 3. Its
                // modifier value of 6 matches 2 per level, as also seen at level 2 giving 4 in a
                // later test.
                Assert.True(TestHost.Run(() => overview.ModifierTable.GetComponentsInChildren<UIModifierWidget>().Length == 1));
                UIModifierWidget modifier = overview.ModifierTable.GetComponentInChildren<UIModifierWidget>();
                Shows("Melee attack", modifier.ModifierNameLabel);
                Assert.Equal(6, modifier.ActiveModifier.Value);
            }
        }

        [Fact]
        public void TheHeroIsRenamedAndGetsANewPortrait()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonHero");
                var overview = Shown<UIHeroOverview>(UIViewManager.Instance.HeroView);
                Tap("ButtonRenameHero");
                var rename = Shown<UIChangeHeroName>(UIViewManager.Instance.ModalRenameHero);
                rename.NameInput.value = "Conan";
                Tap("ButtonRenameHeroItem");
                // The item button sends the typed name and closes the rename modal. The label
                // changes only after the HeroNameChanged event is pushed.
                Assert.Equal("Conan", (string)Sent(host, "changeHeroName")["name"]);
                Assert.True(TestHost.Run(() => !rename.gameObject.activeSelf));
                Push(host, "HeroNameChanged", "{\"NewValue\":\"Conan\",\"OldValue\":\"" + GameApi.Instance.PlayerName + "\"}");
                Shows("Conan", overview.HeroNameLabel);

                Tap("ButtonChangePortrait");
                var portraits = Shown<UIChangeHeroPortrait>(UIViewManager.Instance.ModalChangePortrait);
                Tap("Portrait2");
                // Selecting the third portrait dims the other sprites to 0.2 and leaves the chosen
                // one at 1. Its id, 2, is what the request sends.
                Assert.Equal(new[] { 0.2f, 0.2f, 1f, 0.2f }, portraits.Sprites.Select(sprite => sprite.alpha));
                Tap("ButtonPortraitItem");
                Assert.Equal(2, (int)Sent(host, "changeHeroPortrait")["portraitId"]);
                Assert.True(TestHost.Run(() => !portraits.gameObject.activeSelf));
                Push(host, "HeroPortraitChanged", "{\"NewValue\":2,\"OldValue\":0}");
                UISprite portrait = overview.GetComponentInChildren<UIHeroPortrait>().GetComponent<UISprite>();
                Assert.True(TestHost.Run(() => portrait.spriteName == "hero_2"));

                Tap("ButtonRenameHero");
                // Paying with gold brings up a dialog instead of sending, so changeHeroName is
                // still recorded only once.
                Tap("ButtonRenameHeroGold");
                Assert.True(TestHost.Run(() => UIViewManager.Instance.ModalDialogView.IsActive));
                Assert.Single(host.Server.Received("changeHeroName"));
            }
        }

        [Fact]
        public void LevelUpWantedLevelAndDetentionShowTheirPopUpsAndStates()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "HeroLevelUp", "{\"NewValue\":12,\"OldValue\":11,\"Power\":50,\"Credits\":10,\"SkillPoints\":1}");
                var levelUp = Shown<UILevelUp>(UIViewManager.Instance.LevelUpModal);
                Shows(GameApi.Instance.PlayerName + " Level 12", levelUp.NameLabel);
                Shows("+10 gold", levelUp.CreditsLabel);
                Shows("+1 skill points", levelUp.SkillpointsLabel);
                // Level 12 shows the notice about new active-skill slots; a later test shows a
                // slot opening every 12 levels.
                Assert.True(levelUp.NewActiveSkillSlots.activeSelf);
                Tap("CloseLevelUpModal");

                Push(host, "HeroPropertyChanged", "{\"Property\":\"Wanted\",\"NewValue\":1.2,\"OldValue\":0,\"LongValue\":120}");
                var wanted = Shown<UIWantedLevelUp>(UIViewManager.Instance.WantedLevelUpView);
                // 0.24 equals 1.2 / 5.
                Assert.Equal(0.24f, wanted.StarBar.Value, 3);
                Tap("CloseWantedLevelUpView");
                Assert.True(TestHost.Run(() => !wanted.gameObject.activeSelf));
                Push(host, "HeroPropertyChanged", "{\"Property\":\"Wanted\",\"NewValue\":1.8,\"OldValue\":1.2,\"LongValue\":180}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Hero.Wanted > 1.5f));
                // A condition that never holds just lets frames pass for the given limit. This
                // proves the second wanted rise does not reopen the pop-up.
                TestHost.Run(() => false, 10);
                Assert.False(wanted.gameObject.activeSelf);

                int dispatches = 0;
                GameApi.Instance.OnHeroDispatchedUpdated += (dispatched, troops) => dispatches++;
                Push(host, "HeroDispatched", "{\"NewValue\":\"troops-1\"}");
                // A repeated dispatch with the same value raises no second callback. Clearing it
                // with null raises the other, so the count is 2.
                Push(host, "HeroDispatched", "{\"NewValue\":\"troops-1\"}");
                Assert.True(TestHost.Run(() => GameApi.Instance.HeroDispatched));
                Push(host, "HeroDispatched", "{\"NewValue\":null}");
                Assert.True(TestHost.Run(() => !GameApi.Instance.HeroDispatched));
                Assert.Equal(2, dispatches);

                Push(host, "ItemChange", "{\"UserId\":" + GameApi.Instance.PlayerId + ",\"Key\":\"speedUp1m\",\"NewValue\":3,\"OldValue\":0}");
                long now = GameApi.Instance.GetServerTime();
                Push(host, "HeroDetained", "{\"Start\":" + now + ",\"End\":" + (now + 3600000) + "}");
                Assert.True(TestHost.Run(() => GameApi.Instance.HeroDetained && GameApi.Instance.GetInventoryItemCount("speedUp1m") == 3));
                Assert.True(TestHost.Run(() => UITaskList.Instance.DetentionWidget != null));
                // The detention widget's speedup button opens the item list. Using the item sends
                // speedupDetention with its key.
                Assert.True(UICamera.Tap(UITaskList.Instance.DetentionWidget.SpeedupButton));
                GameObject cell = null;
                Assert.True(TestHost.Run(() => (cell = Start.Player.Find("speedUp1m")) != null));
                Assert.True(TestHost.Run(() => UICamera.Tap(cell.transform.Find("UseButton").gameObject)));
                Assert.Equal("speedUp1m", (string)Sent(host, "speedupDetention")["itemKey"]);

                UIHeroWidget widget = Start.Player.Find("HeroWidget").GetComponent<UIHeroWidget>();
                Assert.True(TestHost.Run(() => widget.JailObject.activeSelf && !widget.StarBar.gameObject.activeSelf));
                Tap("MainMenuButtonHero");
                var overview = Shown<UIHeroOverview>(UIViewManager.Instance.HeroView);
                Assert.True(overview.PrisonObject.activeSelf);
                Tap("ButtonHeroRecovery");
                var recovery = Shown<UIHeroRecovery>(GameObject.Find("UI Root/HeroRecovery").GetComponent<UIView>());
                Assert.True(recovery.InJailObject.activeSelf);
                Assert.False(recovery.FreeObject.activeSelf);

                // Moving DetainedUntil to one second from now records the time saved: 3,600,000 −
                // 1000 = 3,599,000 ms.
                Push(host, "HeroPropertyChanged", "{\"Property\":\"DetainedUntil\",\"NewValue\":" + (now + 1000) + ",\"OldValue\":3599000,\"LongValue\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Hero.DetainedSpeedup == 3599000));
                // Once the remaining second passes within the wider limit, every detention
                // indicator switches back to free.
                Assert.True(TestHost.Run(() => recovery.FreeObject.activeSelf, 5000));
                Assert.False(recovery.InJailObject.activeSelf);
                Assert.False(GameApi.Instance.HeroDetained);
                Assert.False(overview.PrisonObject.activeSelf);
                Assert.False(widget.JailObject.activeSelf);
            }
        }

        [Fact]
        public void AnActiveSkillIsChosenForAFreeSlotUnlockedActivatedAndRemovedByAReset()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "HeroLevelUp", "{\"NewValue\":12,\"OldValue\":11,\"Power\":0,\"Credits\":0,\"SkillPoints\":1}");
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":1,\"OldValue\":0}");
                Shown<UILevelUp>(UIViewManager.Instance.LevelUpModal);
                Tap("CloseLevelUpModal");
                Assert.True(TestHost.Run(() => GameApi.Instance.Hero.Skills.ContainsKey("melee_attack")));

                Tap("ActiveSkillSlot2");
                // At level 12 only the first slot is open; the second opens at 24.
                Notified("This slot opens at hero level 24.");
                Tap("ActiveSkillSlot1");
                var info = Shown<UIActivateSkillInfo>(GameObject.Find("UI Root/SkillDetailWindow").GetComponent<UIView>());
                Shows("Free slot", info.LabelTitle);
                Tap("ButtonActivateSkill");
                var tree = Shown<UIResearchView>(UIViewManager.Instance.HeroResearchOverview);
                Assert.True(tree.ScrollViewActiveSkills.gameObject.activeSelf);
                UIHeroActiveSkillItem item = null;
                Assert.True(TestHost.Run(() => (item = tree.GetComponentsInChildren<UIHeroActiveSkillItem>().FirstOrDefault(i => i.SkillKey == "act_movementSpeed")) != null));
                Shows("00/01", item.LevelLabel);
                Assert.True(UICamera.Tap(item.gameObject));
                var modal = Shown<UIActiveSkillModal>(tree.ActiveSkillDetailModal);
                Shows("Your troops march faster.", modal.ShortDescriptionLabel);
                // Before unlocking, the cooldown label is empty. After unlocking it shows the
                // one-hour cooldown.
                Assert.Equal("", modal.CooldownLabel.text);
                Tap("ButtonUnlockSkill");
                Assert.Equal("act_movementSpeed", (string)Sent(host, "activeSkillUnlock")["key"]);
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"add\",\"Skill\":{\"Key\":\"act_movementSpeed\",\"Unlocked\":1,\"Cooldown\":0,\"Active\":0}}");
                Shows("Max level", item.LevelLabel);
                Shows("01/01", modal.LevelLabel);
                Shows("Cooldown: 1h", modal.CooldownLabel);
                Assert.False(modal.ButtonUpgrade.isEnabled);
                Tap("CloseActiveSkillDetailModal");
                Tap("CloseHeroResearchOverview");

                UIActiveSkillSlot slot = Start.Player.Find("ActiveSkillSlot1").GetComponent<UIActiveSkillSlot>();
                // The unlocked skill now fills slot 1, shown with the "charge" icon and the title
                // "Charge".
                Assert.Equal("charge", slot.IconSprite.spriteName);
                Tap("ActiveSkillSlot1");
                Shows("Charge", info.LabelTitle);
                Shows("Activate", info.ButtonLabel);
                // The fake server answers the next activation with an API error. The busy modal
                // closes, the window stays open, and no success notice appears.
                host.Server.PushOnRequest("activeSkillActivate", "{\"Type\":\"API\",\"Key\":\"skill_on_cooldown\"}");
                Tap("ButtonActivateSkill");
                Sent(host, "activeSkillActivate");
                Assert.True(TestHost.Run(() => !UIViewManager.Instance.BusyModal.IsActive));
                Assert.True(info.GetComponent<UIView>().IsActive);
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UILabel>(), label => label.text == "Skill activated.");
                Tap("ButtonActivateSkill");
                Assert.Equal("act_movementSpeed", (string)Sent(host, "activeSkillActivate", 2)["key"]);
                long now = GameApi.Instance.GetServerTime();
                // The skill is active for 10 minutes and on cooldown for an hour. Its window
                // closes and the slot starts its tween.
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"update\",\"Skill\":{\"Key\":\"act_movementSpeed\",\"Unlocked\":1,\"Cooldown\":" + (now + 3600000) + ",\"Active\":" + (now + 600000) + "}}");
                Assert.True(TestHost.Run(() => !info.gameObject.activeSelf));
                Assert.True(TestHost.Run(() => GameApi.Instance.GetActiveSkill("act_movementSpeed", true) != null));
                Assert.True(slot.Tween.enabled);
                Assert.True(slot.IconSpriteBackground.gameObject.activeSelf);
                Notified("Skill activated.");
                Tap("MainMenuButtonBoosts");
                Tap("ActiveSkillEntry(Clone)");
                Assert.Equal("While active, your troops march faster.", UICustomTooltip.Instance.LabelText.text);
                Tap("CloseButton");
                Tap("ActiveSkillSlot1");
                Shows("Activate", info.ButtonLabel);
                // While the skill is active, its Activate button is disabled.
                Assert.False(info.ButtonActivate.isEnabled);

                UseOwnedItem(host, "active_skill_reset");
                // Resetting is refused while a skill is active or cooling down. The item cell
                // stays open, so UseButton can be tapped again once the update clears both.
                Notified("Active skills can not be reset yet.");
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"update\",\"Skill\":{\"Key\":\"act_movementSpeed\",\"Unlocked\":1,\"Cooldown\":0,\"Active\":0}}");
                Assert.True(TestHost.Run(() => GameApi.Instance.CanResetActiveSkills));
                Tap("UseButton");
                Shown<UIView>(UIViewManager.Instance.ModalConfirmation);
                Tap("ButtonConfirm");
                Sent(host, "activeSkillReset");
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"remove\",\"Skill\":{\"Key\":\"act_movementSpeed\"}}");
                // Removing the skill frees its slot: one point again, an empty icon, and "Free
                // slot".
                Assert.True(TestHost.Run(() => GameApi.Instance.ActiveSkillPoints == 1));
                Assert.True(TestHost.Run(() => slot.IconSprite.spriteName == "transparent"));
                Shows("Free slot", info.LabelTitle);
            }
        }

        [Fact]
        public void HeroSkillsNeedPointsAndTheirRequirementsAndTheirBonusesLapseWhileTheHeroIsDetained()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GameApi api = GameApi.Instance;
                var tree = UIViewManager.Instance.HeroResearchOverview.GetComponent<UIResearchView>();
                var details = tree.DetailModal.GetComponent<UIResearchDetailModal>();
                tree.ShowResearchDetail(GameMetaData.FindHeroSkill("melee_attack"), 0, "");
                // With zero skill points, the detail modal blocks learning.
                Shows("No points left", details.ButtonUpgradeText);
                Assert.False(details.ButtonUpgrade.isEnabled);

                Push(host, "HeroSkillPointsUpdated", "{\"NewValue\":2,\"OldValue\":0}");
                Assert.True(TestHost.Run(() => api.Hero.Points == 2));
                tree.ShowResearchDetail(GameMetaData.FindHeroSkill("gathering"), 0, "");
                Shows("Requires Melee attack level 1", details.MissingRequirementsLabel);
                Assert.False(details.ButtonUpgrade.isEnabled);
                Assert.False(details.ButtonMax.gameObject.activeSelf);

                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":2,\"OldValue\":0}");
                Assert.True(TestHost.Run(() => api.Modifiers.GetModifier(ModifierType.meleeAttackBonus) == 4));
                tree.ShowResearchDetail(GameMetaData.FindHeroSkill("gathering"), 0, "");
                // Melee attack level 2 gives a bonus of 4 and meets gathering's requirement, so
                // the label clears and both buttons become available.
                Shows("", details.MissingRequirementsLabel);
                Assert.True(details.ButtonUpgrade.isEnabled);
                Assert.True(details.ButtonMax.gameObject.activeSelf);

                long now = api.GetServerTime();
                Push(host, "HeroDetained", "{\"Start\":" + now + ",\"End\":" + (now + 3600000) + "}");
                Assert.True(TestHost.Run(() => api.HeroDetained));
                // While the hero is detained, the skill bonus counts as 0. It returns once
                // DetainedUntil is moved into the past; 3,600,001 is (now + 3,600,000) − (now −
                // 1).
                Assert.Equal(0, api.Modifiers.GetModifier(ModifierType.meleeAttackBonus));
                Push(host, "HeroPropertyChanged", "{\"Property\":\"DetainedUntil\",\"NewValue\":" + (now - 1) + ",\"OldValue\":3600001,\"LongValue\":0}");
                Assert.True(TestHost.Run(() => !api.HeroDetained));
                Assert.Equal(4, api.Modifiers.GetModifier(ModifierType.meleeAttackBonus));
            }
        }

        [Fact]
        public void ActiveSkillSlotsOpenEveryTwelveLevelsAndASkillActivatesOnlyOffCooldown()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GameApi api = GameApi.Instance;
                var tree = UIViewManager.Instance.HeroResearchOverview.GetComponent<UIResearchView>();
                var modal = tree.ActiveSkillDetailModal.GetComponent<UIActiveSkillModal>();
                Assert.Equal(0, api.ActiveSkillPoints);
                tree.ShowActiveSkillDetail("act_troopsCapacity");
                Shows("No free active-skill slot. A slot opens every 12 hero levels.", modal.MissingRequirementsLabel);

                Push(host, "HeroLevelUp", "{\"NewValue\":36,\"OldValue\":35,\"Power\":0,\"Credits\":0,\"SkillPoints\":1}");
                // Level 36 gives 36 / 12 = 3 active-skill points.
                Assert.True(TestHost.Run(() => api.ActiveSkillPoints == 3));
                Assert.False(api.CanUnlockActiveSkill("act_troopsCapacity"));
                tree.ShowActiveSkillDetail("act_troopsCapacity");
                Shows("Requires Melee attack", modal.MissingRequirementsLabel);
                Assert.False(modal.ButtonUpgrade.isEnabled);
                Push(host, "HeroSkillUpdated", "{\"Key\":\"melee_attack\",\"NewValue\":1,\"OldValue\":0}");
                Assert.True(TestHost.Run(() => api.CanUnlockActiveSkill("act_troopsCapacity")));

                long now = api.GetServerTime();
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"add\",\"Skill\":{\"Key\":\"act_troopsCapacity\",\"Unlocked\":20,\"Cooldown\":" + (now + 60000) + ",\"Active\":0}}");
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"add\",\"Skill\":{\"Key\":\"act_movementSpeed\",\"Unlocked\":10,\"Cooldown\":0,\"Active\":-1}}");
                // Two unlocked skills use two of the three points, leaving 1. Skill slots follow
                // the Unlocked values, 10 before 20.
                Assert.True(TestHost.Run(() => api.ActiveSkillPoints == 1));
                Assert.False(api.CanUnlockActiveSkill("act_troopsCapacity"));
                Assert.Equal("act_movementSpeed", api.GetSkillAtSlot(0).Key);
                Assert.Equal("act_troopsCapacity", api.GetSkillAtSlot(1).Key);
                Assert.Null(api.GetSkillAtSlot(2));
                // Expects one hour even though the pushed cooldown ends 60,000 ms from now, so
                // this call does not read that timestamp.
                Assert.Equal(3600000, api.GetActiveSkillCooldown("act_troopsCapacity"));
                Assert.NotNull(api.GetActiveSkill("act_movementSpeed", true));
                Assert.Null(api.GetActiveSkill("act_troopsCapacity", true));
                // Resetting is blocked while troopsCapacity is on cooldown. It becomes allowed
                // once that cooldown is cleared.
                Assert.False(api.CanResetActiveSkills);

                var info = GameObject.Find("UI Root").transform.Find("SkillDetailWindow").GetComponent<UIActivateSkillInfo>();
                Tap("ActiveSkillSlot1");
                // Slot 1 holds the active skill, slot 2 the one on cooldown (both disabled), and
                // slot 3 is free.
                Shows("Active", info.ButtonLabel);
                Assert.False(info.ButtonActivate.isEnabled);
                Tap("ActiveSkillSlot2");
                Shows("Full power", info.LabelTitle);
                Shows("Activate", info.ButtonLabel);
                Assert.False(info.ButtonActivate.isEnabled);
                Tap("ActiveSkillSlot3");
                Shows("Free slot", info.LabelTitle);
                Assert.True(info.ButtonActivate.isEnabled);

                Push(host, "ActiveSkillUpdate", "{\"Action\":\"update\",\"Skill\":{\"Key\":\"act_troopsCapacity\",\"Unlocked\":20,\"Cooldown\":0,\"Active\":0}}");
                Assert.True(TestHost.Run(() => api.CanResetActiveSkills));
                Push(host, "ActiveSkillUpdate", "{\"Action\":\"add\",\"Skill\":{\"Key\":\"act_instantResource\",\"Unlocked\":30,\"Cooldown\":0,\"Active\":0}}");
                // The window still shows slot 3, which the added skill now fills, so its title
                // updates in place.
                Shows("Replenishment", info.LabelTitle);
                Tap("ButtonActivateSkill");
                Shown<UIView>(UIViewManager.Instance.SelectInstantResource);
                // Replenishment asks for a resource first and sends nothing until one is chosen.
                // The second button sends TYPE_2.
                Assert.Empty(host.Server.Received("activeSkillActivate"));
                Tap("ButtonInstantResource2");
                Assert.Equal("TYPE_2", (string)Sent(host, "activeSkillActivate")["arg"]);
                Assert.True(TestHost.Run(() => !UIViewManager.Instance.SelectInstantResource.gameObject.activeSelf));
            }
        }
    }
}
