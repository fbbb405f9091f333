/*
 * Tracks unlocked active skills in a dictionary keyed by skill key, plus an array ordered by
 * unlock time for slot lookup. ActiveSkillUpdate events add, replace or remove entries and rebuild
 * that array, and a re-login empties both. Point counts come from the hero level, and property
 * lookups read the skill's definition from GameMetaData. The request methods only send to the
 * server and leave state to the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public partial class GameApi : UnityEngine.MonoBehaviour {

	public Dictionary<string, ActiveSkill> ActiveSkills {
		get;
		private set;
	}

	public int SkillPointsContingent {
		// Gives one point per full 12 hero levels, by integer division: level 25 gives 2 and level
		// 11 gives 0.
		get { return Hero != null ? Hero.Level / 12 : 0; }
	}

	public int ActiveSkillPoints {
		// Each unlocked skill uses one point; CanUnlockActiveSkill needs this value above zero.
		get { return SkillPointsContingent - ActiveSkills.Count; }
	}

	public bool CanResetActiveSkills {
		get { return ActiveSkills.Count > 0 && !ActiveSkills.Values.Any(s => s.IsOnCooldown()); }
	}

	public ActiveSkill GetActiveSkill(string key, bool onlyActive) {
		ActiveSkill skill;
		if (!ActiveSkills.TryGetValue(key, out skill) || (onlyActive && !skill.IsActive()))
			return null;
		return skill;
	}

	public bool IsActiveSkillUnlocked(string key) {
		return ActiveSkills.ContainsKey(key);
	}

	public ActiveSkill GetSkillAtSlot(int slotIndex) {
		if (slotIndex >= 0 && slotIndex < _ActiveSkillsByUnlocked.Length)
			return _ActiveSkillsByUnlocked[slotIndex];
		return null;
	}

	public bool CanUnlockActiveSkill(string key) {
		ResearchLevelDefinition definition = GameMetaData.FindActiveSkill(key);
		if (definition == null || IsActiveSkillUnlocked(key) || ActiveSkillPoints <= 0)
			return false;
		foreach (BuildRequirements requirement in definition.Requirements) {
			if (!CheckRequirement(requirement).Passed)
				return false;
		}
		return true;
	}

	public double GetActiveSkillProperty(string key, ModifierType type) {
		ResearchLevelDefinition definition = GameMetaData.FindActiveSkill(key);
		return definition != null ? definition.GetModifierValue(type) : 0;
	}

	public ModifierEntry[] GetActiveSkillProperties(string key, bool evenIfLocked) {
		ResearchLevelDefinition definition = GameMetaData.FindActiveSkill(key);
		if (definition == null || !(evenIfLocked || IsActiveSkillUnlocked(key)))
			return new ModifierEntry[0];
		return definition.Modifiers;
	}

	public long GetActiveSkillCooldown(string key) {
		// The base cooldown is divided by the bonus multiplier and truncated toward zero. For
		// example, 3600 with a multiplier of 1.5 gives 2400.
		return (long)(GetActiveSkillProperty(key, ModifierType.act_cooldown) / GetMultiplier(ModifierType.act_activeSkillCooldownBonus));
	}

	public double GetActiveSkillProtectedResourceAmount(ModifierType type) {
		int index;
		// Maps each protection type to its index in ActiveSkill.Protected, and any other type
		// gives 0. Only active skills whose array reaches that index add to the sum.
		switch (type) {
		case ModifierType.type1Protection: index = 0; break;
		case ModifierType.type2Protection: index = 1; break;
		case ModifierType.type3Protection: index = 2; break;
		case ModifierType.type4Protection: index = 3; break;
		default: return 0;
		}
		double amount = 0;
		foreach (ActiveSkill skill in ActiveSkills.Values) {
			if (skill.Protected != null && skill.Protected.Length > index && skill.IsActive())
				amount += skill.Protected[index];
		}
		return amount;
	}

	public UnlockActiveSkill UnlockActiveSkill(string key) {
		return Client.Send(new UnlockActiveSkill(key));
	}

	public ActivateActiveSkill ActivateActiveSkill(string key, string arg) {
		return Client.Send(new ActivateActiveSkill(key, arg));
	}

	public ResetActiveSkills ResetActiveSkills(bool useCredits = false) {
		return Client.Send(new ResetActiveSkills(useCredits));
	}

	void StartFeatureActiveSkills() {
		ActiveSkills = new Dictionary<string, ActiveSkill>();
		_ActiveSkillsByUnlocked = new ActiveSkill[0];

		OnReLogin += () => {
			ActiveSkills.Clear();
			_ActiveSkillsByUnlocked = new ActiveSkill[0];
		};

		ActiveSkillUpdate.OnEvent += (data) => {
			ActiveSkill skill = data.Data.Skill;
			ActiveSkill oldSkill;
			ActiveSkills.TryGetValue(skill.Key, out oldSkill);
			if (data.Data.Action == ActiveSkillUpdate.ActionType.remove) {
				ActiveSkills.Remove(skill.Key);
				// On removal, listeners get null as the new skill and the old entry as the second
				// argument.
				skill = null;
			} else {
				ActiveSkills[skill.Key] = skill;
			}
			// Rebuilt after every change so slot indices follow unlock order. Removing a skill
			// moves each later one down a slot.
			_ActiveSkillsByUnlocked = ActiveSkills.Values.OrderBy(s => s.Unlocked).ToArray();
			if (OnActiveSkillUpdated != null)
				OnActiveSkillUpdated(skill, oldSkill);
		};
	}
}
