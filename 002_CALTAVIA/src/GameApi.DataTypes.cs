/*
 * Holds nested data types and handler signatures of the partial GameApi class. A bucket evaluator
 * classifies a map location by the player's own troops there. It then fills caller lists with
 * hostile incoming troops and stationed guests, and reports an own colliding attack when that
 * attack is the latest-started of the colliding ones. ModifierCache lazily sums modifier values
 * per source (buildings, research, hero, VIP, boosts, endgame goals) into dictionaries, drops them
 * on GameApi property-change and relogin events, and rebuilds time-bound sources when their expiry
 * passes or the clock runs backwards. The remaining classes, struct, enums and delegates are data
 * holders and event signatures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;

public partial class GameApi : MonoBehaviour
{
	public partial class IncomingCollisionsData
	{
		private partial class Bucket
		{
			/// <summary>
			/// Evaluate never overwrites CITY; for any other bucket it resets the role to OTHER on
			/// each call before choosing FIELD or DISPATCHED.
			/// </summary>
			private enum BucketRole
			{
				CITY,
				FIELD,
				DISPATCHED,
				OTHER
			}

			/// <summary>
			/// Both lists must be non-null and are only appended to, never cleared here, so a
			/// caller can gather results across several buckets; the return value is an own
			/// colliding attack or null.
			/// </summary>
			public IncomingTroops Evaluate(long playerId, long allianceId, List<IncomingTroops> incoming, List<IncomingTroops> guests)
			{
				IncomingTroops result = null;
				List<IncomingTroops> colliding = null;
				bool ownCollision = false;
				bool enemyCollision = false;
				// The first own troop found camping, harvesting, occupying or stationed makes the
				// bucket FIELD, and one found dispatched makes it DISPATCHED; the loop stops at
				// that first match, so iteration order decides when both kinds exist.
				if (this.Role != GameApi.IncomingCollisionsData.Bucket.BucketRole.CITY)
				{
					this.Role = GameApi.IncomingCollisionsData.Bucket.BucketRole.OTHER;
					foreach (IncomingTroops troops in this.Troops.Values)
					{
						if (troops.PlayerId == playerId)
						{
							if (troops.Action == ActionType.CAMPING || troops.Action == ActionType.HARVESTING || troops.Action == ActionType.OCCUPYING || troops.Action == ActionType.STATIONED)
							{
								this.Role = GameApi.IncomingCollisionsData.Bucket.BucketRole.FIELD;
								break;
							}
							if (troops.Action == ActionType.DISPATCHED)
							{
								this.Role = GameApi.IncomingCollisionsData.Bucket.BucketRole.DISPATCHED;
								break;
							}
						}
					}
				}
				foreach (IncomingTroops troops in this.Troops.Values)
				{
					// Only dispatched attacks whose intention appears in
					// FeatureIncomingCollisionIntents take part; own attacks and those from
					// players outside the alliance are collected, while allied attacks are
					// ignored. The list is created lazily, on the first qualifying attack.
					if (troops.Type == TroopsType.ATTACK && troops.Action == ActionType.DISPATCHED && Array.IndexOf<string>(GameApi.FeatureIncomingCollisionIntents, troops.Intention) >= 0)
					{
						if (colliding == null)
						{
							colliding = new List<IncomingTroops>();
						}
						if (troops.PlayerId == playerId)
						{
							ownCollision = true;
							colliding.Add(troops);
						}
						else if (!GameApi.IsSameAlliance(allianceId, troops.AllianceId))
						{
							enemyCollision = true;
							colliding.Add(troops);
						}
					}
					// Hostile incoming troops are reported only for locations the player holds, a
					// city or a field, and the player's own and allied troops are excluded.
					if (this.Role == GameApi.IncomingCollisionsData.Bucket.BucketRole.CITY || this.Role == GameApi.IncomingCollisionsData.Bucket.BucketRole.FIELD)
					{
						if (troops.Action == ActionType.DISPATCHED && troops.PlayerId != playerId && !GameApi.IsSameAlliance(allianceId, troops.AllianceId))
						{
							incoming.Add(troops);
						}
					}
					// There is no alliance check for guests, so stationed troops of allied and
					// non-allied players in the city are both added.
					if (this.Role == GameApi.IncomingCollisionsData.Bucket.BucketRole.CITY && troops.PlayerId != playerId && troops.Action == ActionType.STATIONED)
					{
						guests.Add(troops);
					}
				}
				// A collision needs at least one own and one enemy qualifying attack, so when both
				// flags are set colliding holds at least two entries.
				if (ownCollision && enemyCollision)
				{
					// Sorts by Start descending: with a.Start 100 and b.Start 200, diff is 100, so
					// 1 is returned and b comes first; colliding[0] is then the latest-started
					// attack.
					colliding.Sort(delegate(IncomingTroops a, IncomingTroops b)
					{
						long diff = b.Start - a.Start;
						if (diff > 0L)
						{
							return 1;
						}
						if (diff >= 0L)
						{
							return 0;
						}
						return -1;
					});
					// If an enemy attack started later than every own one, the result stays null.
					if (colliding[0].PlayerId == playerId)
					{
						result = colliding[0];
					}
				}
				return result;
			}

			/// <summary>
			/// Role is left untouched, so a CITY classification survives clearing.
			/// </summary>
			public void Clear()
			{
				this.Troops.Clear();
			}
		}

		public delegate void IncomingTroopsHandler(List<IncomingTroops> troops);

		public delegate void CollidingTroopsHandler(IncomingTroops troops);

		/// <summary>
		/// Receives the new alert level followed by the previous one.
		/// </summary>
		public delegate void AlertLevelHandler(int level, int oldLevel);
	}

	/// <summary>
	/// A null dictionary means that source is rebuilt on its next read; the summed values are per
	/// ModifierType.
	/// </summary>
	public class ModifierCache
	{
		private GameApi Api;

		private Dictionary<ModifierType, double> Building;

		private Dictionary<ModifierType, double> Research;

		private Dictionary<ModifierType, double> Hero;

		private Dictionary<ModifierType, double> Vip;

		private Dictionary<ModifierType, double> Boost;

		private Dictionary<ModifierType, double> Endgame;

		/// <summary>
		/// Time fields hold the now value of the last rebuild; a later call with an earlier now
		/// forces a rebuild.
		/// </summary>
		private long HeroTime;

		private long VipTime;

		private long BoostTime;

		private long EndgameTime;

		/// <summary>
		/// Valid fields hold the expiry of the cached set, or -1 when nothing in it expires; a
		/// positive value at or before now triggers a rebuild.
		/// </summary>
		private long HeroValid;

		private long VipValid;

		private long BoostValid;

		private long EndgameValid;

		/// <summary>
		/// Every invalidation raises the modifiers-changed signal so consumers query again.
		/// </summary>
		public ModifierCache(GameApi api)
		{
			this.Api = api;
			this.Api.OnApiPropertyChanged += delegate(GameApi.ApiPropertyType propertyType)
			{
				// Only the dictionary matching the changed property is nulled; other property
				// types reach default without signalling.
				switch (propertyType)
				{
				case GameApi.ApiPropertyType.boost:
					this.Boost = null;
					this.Api._SignalModifiersChanged();
					return;
				case GameApi.ApiPropertyType.building:
					this.Building = null;
					this.Api._SignalModifiersChanged();
					return;
				case GameApi.ApiPropertyType.hero:
					this.Hero = null;
					this.Api._SignalModifiersChanged();
					return;
				case GameApi.ApiPropertyType.research:
					this.Research = null;
					this.Api._SignalModifiersChanged();
					return;
				case GameApi.ApiPropertyType.vip:
					this.Vip = null;
					this.Api._SignalModifiersChanged();
					return;
				case GameApi.ApiPropertyType.endgame:
					this.Endgame = null;
					this.Api._SignalModifiersChanged();
					return;
				default:
					return;
				}
			};
			// Relogin drops all six sources at once, since every underlying value may differ after
			// it.
			this.Api.OnReLogin += delegate
			{
				this.Boost = null;
				this.Building = null;
				this.Hero = null;
				this.Research = null;
				this.Vip = null;
				this.Endgame = null;
				this.Api._SignalModifiersChanged();
			};
		}

		/// <summary>
		/// A missing key reads as 0, so entries with the same key from several definitions add up,
		/// e.g. 5 then 3 gives 8.
		/// </summary>
		private static void AddValue(Dictionary<ModifierType, double> dict, ModifierType key, double delta)
		{
			double value = 0.0;
			dict.TryGetValue(key, out value);
			dict[key] = value + delta;
		}

		/// <summary>
		/// When components is supplied it must have at least six slots, filled with the building,
		/// research, hero, VIP, boost and endgame values in that order. Components keep their raw
		/// values even when the returned total is clamped. A now of 0 is passed through, and each
		/// time-bound getter then reads the server time itself.
		/// </summary>
		public double GetModifier(ModifierType key, long now, double[] components = null)
		{
			double total = 0.0;
			if (components == null)
			{
				total += this.GetBuildingModifier(key, now);
				total += this.GetResearchModifier(key, now);
				total += this.GetHeroModifier(key, now);
				total += this.GetVipModifier(key, now);
				total += this.GetBoostModifier(key, now);
				total += this.GetEndgameModifier(key, now);
			}
			else
			{
				total += (components[0] = this.GetBuildingModifier(key, now));
				total += (components[1] = this.GetResearchModifier(key, now));
				total += (components[2] = this.GetHeroModifier(key, now));
				total += (components[3] = this.GetVipModifier(key, now));
				total += (components[4] = this.GetBoostModifier(key, now));
				total += (components[5] = this.GetEndgameModifier(key, now));
			}
			// For keys CanBeNegative rejects, a negative total becomes 0: meleeAttackBonus with
			// +10 from buildings and -15 from boosts sums to -5 and returns 0.
			if (total < 0.0 && !this.CanBeNegative(key))
			{
				return 0.0;
			}
			return total;
		}

		/// <summary>
		/// Reads the server time once so all time-bound sources are evaluated at the same instant.
		/// </summary>
		public double GetModifier(ModifierType key)
		{
			double total = 0.0;
			long serverTime = this.Api.GetServerTime();
			total += this.GetBuildingModifier(key, serverTime);
			total += this.GetResearchModifier(key, serverTime);
			total += this.GetHeroModifier(key, serverTime);
			total += this.GetVipModifier(key, serverTime);
			total += this.GetBoostModifier(key, serverTime);
			total += this.GetEndgameModifier(key, serverTime);
			if (total < 0.0 && !this.CanBeNegative(key))
			{
				return 0.0;
			}
			return total;
		}

		/// <summary>
		/// Returns false only for the listed attack, defense and health bonus keys; every other key
		/// may sum to a negative value.
		/// </summary>
		private bool CanBeNegative(ModifierType key)
		{
			switch (key)
			{
			case ModifierType.meleeAttackBonus:
			case ModifierType.meleeDefenseBonus:
			case ModifierType.rangeAttackBonus:
			case ModifierType.rangeDefenseBonus:
			case ModifierType.unitAttackBonus:
			case ModifierType.unitDefenseBonus:
			case ModifierType.unitHealthBonus:
			case ModifierType.explosiveAttackBonus:
			case ModifierType.explosiveDefenseBonus:
			case ModifierType.siegeAttackBonus:
			case ModifierType.siegeDefenseBonus:
			case ModifierType.trapAttackBonus:
			case ModifierType.trapDefenseBonus:
				return false;
			default:
				return true;
			}
		}

		/// <summary>
		/// The building set depends only on current building levels, not on time; it is rebuilt
		/// after a building property change or relogin has nulled it. Buildings at level 0 and
		/// levels without modifiers add nothing.
		/// </summary>
		public double GetBuildingModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (this.Building == null)
			{
				this.Building = new Dictionary<ModifierType, double>();
				foreach (PlayerBuilding playerBuilding in this.Api.Buildings.Values)
				{
					if (playerBuilding.Level > 0)
					{
						BuildingDefinition building = GameMetaData.FindBuilding(playerBuilding.Type);
						BuildingDefinitionLevel level = building.GetLevel(playerBuilding.Level);
						if (level != null && level.Modifiers != null)
						{
							foreach (ModifierEntry entry in level.Modifiers)
							{
								GameApi.ModifierCache.AddValue(this.Building, entry.Key, entry.Value);
							}
						}
					}
				}
			}
			this.Building.TryGetValue(key, out result);
			return result;
		}

		/// <summary>
		/// Sums the modifiers of every researched key at its current level; like buildings, the set
		/// does not depend on time and is rebuilt only after a research change or relogin.
		/// </summary>
		public double GetResearchModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (this.Research == null)
			{
				this.Research = new Dictionary<ModifierType, double>();
				foreach (KeyValuePair<string, int> pair in this.Api.Research)
				{
					ResearchDefinition research = GameMetaData.FindResearch(pair.Key);
					ResearchLevelDefinition level = research.GetLevel(pair.Value);
					if (level != null && level.Modifiers != null)
					{
						foreach (ModifierEntry entry in level.Modifiers)
						{
							GameApi.ModifierCache.AddValue(this.Research, entry.Key, entry.Value);
						}
					}
				}
			}
			this.Research.TryGetValue(key, out result);
			return result;
		}

		/// <summary>
		/// A now of 0 means the current server time.
		/// </summary>
		public double GetHeroModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (now == 0L)
			{
				now = this.Api.GetServerTime();
			}
			// Rebuilds when the set was never built or was invalidated, when now precedes the last
			// build, or when a positive expiry is reached; with HeroValid 500, now 500 rebuilds
			// while now 499 uses the cache.
			if (this.Hero == null || now < this.HeroTime || (this.HeroValid > 0L && this.HeroValid <= now))
			{
				this.HeroTime = now;
				// While the hero is detained the set stays empty and expires at the release time,
				// so the first read at or after release adds the skill modifiers; otherwise the
				// set has no expiry.
				this.HeroValid = ((this.Api.Hero.DetainedUntil <= now) ? -1L : this.Api.Hero.DetainedUntil);
				this.Hero = new Dictionary<ModifierType, double>();
				if (this.Api.Hero.DetainedUntil <= now)
				{
					foreach (KeyValuePair<string, int> pair in this.Api.Hero.Skills)
					{
						ResearchDefinition heroSkill = GameMetaData.FindHeroSkill(pair.Key);
						ResearchLevelDefinition level = heroSkill.GetLevel(pair.Value);
						if (level != null && level.Modifiers != null)
						{
							foreach (ModifierEntry entry in level.Modifiers)
							{
								GameApi.ModifierCache.AddValue(this.Hero, entry.Key, entry.Value);
							}
						}
					}
				}
			}
			this.Hero.TryGetValue(key, out result);
			return result;
		}

		public double GetVipModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (now == 0L)
			{
				now = this.Api.GetServerTime();
			}
			if (this.Vip == null || now < this.VipTime || (this.VipValid > 0L && this.VipValid <= now))
			{
				this.VipTime = now;
				this.Vip = new Dictionary<ModifierType, double>();
				// VIP modifiers apply only while VipActive lies after now, and the set then
				// expires at VipActive; otherwise the set is empty with no expiry.
				if (this.Api._PlayerStatus.VipActive > now)
				{
					this.VipValid = this.Api._PlayerStatus.VipActive;
					VipLevelDefinition level = GameMetaData.VipLevels.GetLevel(this.Api.VipLevel);
					if (level != null && level.Modifiers != null)
					{
						foreach (ModifierEntry entry in level.Modifiers)
						{
							GameApi.ModifierCache.AddValue(this.Vip, entry.Key, entry.Value);
						}
					}
				}
				else
				{
					this.VipValid = -1L;
				}
			}
			this.Vip.TryGetValue(key, out result);
			return result;
		}

		public double GetEndgameModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (now == 0L)
			{
				now = this.Api.GetServerTime();
			}
			if (this.Endgame == null || now < this.EndgameTime || (this.EndgameValid > 0L && this.EndgameValid <= now))
			{
				this.EndgameTime = now;
				this.Endgame = new Dictionary<ModifierType, double>();
				long earliestUntil = -1L;
				// Only goals owned by the player's alliance, occupied and with time remaining at
				// now count; outside an alliance the set is empty.
				if (this.Api.IsInAlliance)
				{
					long myAllianceId = this.Api.Alliance.Id;
					foreach (EndgameGoal goalState in this.Api.Endgame.Values)
					{
						if (goalState.Owner == myAllianceId && goalState.State == EndgameGoal.EndgameStateType.OCCUPIED && goalState.TimeRemaining(now) > 0L)
						{
							// The earliest Until among counted goals becomes the expiry: goals
							// ending at 500 and 300 give 300, so the set rebuilds when the first
							// goal lapses.
							if (earliestUntil < 0L || goalState.Until < earliestUntil)
							{
								earliestUntil = goalState.Until;
							}
							EndgameGoalDefinition goal = GameMetaData.Endgame.GetGoal(goalState.Key);
							if (goal != null)
							{
								// Modifier values come from the goal's point count rather than a
								// level.
								foreach (ModifierEntry entry in goal.GetModifiersFromPoints(goalState.Count))
								{
									GameApi.ModifierCache.AddValue(this.Endgame, entry.Key, entry.Value);
								}
							}
						}
					}
				}
				if (earliestUntil > -1L)
				{
					this.EndgameValid = earliestUntil;
				}
				else
				{
					this.EndgameValid = -1L;
				}
			}
			this.Endgame.TryGetValue(key, out result);
			return result;
		}

		public double GetBoostModifier(ModifierType key, long now = 0L)
		{
			double result = 0.0;
			if (now == 0L)
			{
				now = this.Api.GetServerTime();
			}
			if (this.Boost == null || now < this.BoostTime || (this.BoostValid > 0L && this.BoostValid <= now))
			{
				this.BoostTime = now;
				this.BoostValid = -1L;
				this.Boost = new Dictionary<ModifierType, double>();
				// BoostValid becomes the smallest End over all boosts, or -1 when there are none,
				// so the whole set rebuilds when any one boost ends.
				foreach (PlayerBoost boost in this.Api.Boosts)
				{
					if (this.BoostValid == -1L)
					{
						this.BoostValid = boost.End;
					}
					else
					{
						this.BoostValid = Math.Min(this.BoostValid, boost.End);
					}
					ItemDefinition item = GameMetaData.FindItem(boost.Key);
					if (item != null && item.Modifier != null)
					{
						foreach (ItemModifierEntry entry in item.Modifier)
						{
							try
							{
								// Item modifier keys are strings; a name that is not a
								// ModifierType member makes Enum.Parse throw ArgumentException,
								// and only that entry is skipped.
								ModifierType dictKey = (ModifierType)Enum.Parse(typeof(ModifierType), entry.Key);
								GameApi.ModifierCache.AddValue(this.Boost, dictKey, entry.Value);
							}
							catch (ArgumentException)
							{
							}
						}
					}
				}
			}
			this.Boost.TryGetValue(key, out result);
			return result;
		}

		/// <summary>
		/// Drops the hero, VIP and boost sets whose positive expiry is at or before now, raises the
		/// modifiers-changed signal once if any was dropped, and returns whether any was. Endgame
		/// expiry is handled by the test inside GetEndgameModifier.
		/// </summary>
		public bool Check(long now)
		{
			bool result = false;
			if (this.Hero != null && this.HeroValid > 0L && this.HeroValid <= now)
			{
				this.Hero = null;
				result = true;
			}
			if (this.Vip != null && this.VipValid > 0L && this.VipValid <= now)
			{
				this.Vip = null;
				result = true;
			}
			if (this.Boost != null && this.BoostValid > 0L && this.BoostValid <= now)
			{
				this.Boost = null;
				result = true;
			}
			if (result)
			{
				this.Api._SignalModifiersChanged();
			}
			return result;
		}
	}

	/// <summary>
	/// Products starts as an empty array.
	/// </summary>
	public class StoreData
	{
		public long StoreExpires;

		public PaymentProduct[] Products = new PaymentProduct[0];
	}

	/// <summary>
	/// Quests has no initializer and stays null until assigned.
	/// </summary>
	public class QuestPackage
	{
		public bool Updating;

		public long Expires;

		public PlayerQuest[] Quests;
	}

	/// <summary>
	/// Worlds starts empty and NextChange at 0.
	/// </summary>
	private class RemoteWorldsContainer
	{
		public RemoteWorldData[] Worlds = new RemoteWorldData[0];

		public long NextChange = 0L;
	}

	/// <summary>
	/// Titles are passed as indexes into TitleNames and stored by name; Assigned and Available have
	/// no initializer and must be set before the methods below are used.
	/// </summary>
	public class Titles
	{
		public string Id;

		public long End;

		public string[] TitleNames;

		public Dictionary<long, List<string>> Assigned;

		public List<string> Available;

		public int NumAssigned;

		public int NumAssignable;

		/// <summary>
		/// An index outside TitleNames throws IndexOutOfRangeException; duplicates are not checked,
		/// so adding the same index twice lists the name twice.
		/// </summary>
		public void AddAvailableTitle(int index)
		{
			this.Available.Add(this.TitleNames[index]);
		}

		/// <summary>
		/// Removes one occurrence of the name and reports whether it was present.
		/// </summary>
		public bool RemoveAvailableTitle(int index)
		{
			return this.Available.Remove(this.TitleNames[index]);
		}

		/// <summary>
		/// Creates the player's list on that player's first assignment.
		/// </summary>
		public void AddAssignedTitle(long playerId, int index)
		{
			List<string> list = null;
			if (!this.Assigned.TryGetValue(playerId, out list))
			{
				list = new List<string>();
				this.Assigned.Add(playerId, list);
			}
			list.Add(this.TitleNames[index]);
		}
	}

	/// <summary>
	/// RESOURCE_RATES holds six values for each of the five numbered types and five for TYPE_ALL,
	/// TYPE_XP and CREDITS; JUNKYARD_RATES holds ten values for each of TYPE_2 to TYPE_5;
	/// TROOPS_SPEED holds eleven values in descending order.
	/// </summary>
	[Serializable]
	public class GameApiConfig
	{
		public float SPEED_SPY = 806f;

		public float SPEED_TRANSFER = 51500f;

		public Dictionary<ResourceType, float[]> RESOURCE_RATES = new Dictionary<ResourceType, float[]>
		{
			{
				ResourceType.TYPE_1,
				new float[]
				{
					16f,
					32f,
					48f,
					64f,
					80f,
					96f
				}
			},
			{
				ResourceType.TYPE_2,
				new float[]
				{
					10f,
					20f,
					30f,
					40f,
					50f,
					60f
				}
			},
			{
				ResourceType.TYPE_3,
				new float[]
				{
					10f,
					20f,
					30f,
					40f,
					50f,
					60f
				}
			},
			{
				ResourceType.TYPE_4,
				new float[]
				{
					8f,
					16f,
					24f,
					32f,
					40f,
					48f
				}
			},
			{
				ResourceType.TYPE_5,
				new float[]
				{
					6f,
					12f,
					18f,
					24f,
					30f,
					36f
				}
			},
			{
				ResourceType.TYPE_ALL,
				new float[]
				{
					6f,
					12f,
					18f,
					24f,
					30f
				}
			},
			{
				ResourceType.TYPE_XP,
				new float[]
				{
					6f,
					12f,
					18f,
					24f,
					30f
				}
			},
			{
				ResourceType.CREDITS,
				new float[]
				{
					0.001f,
					0.002f,
					0.003f,
					0.004f,
					0.005f
				}
			}
		};

		public Dictionary<ResourceType, float[]> JUNKYARD_RATES = new Dictionary<ResourceType, float[]>
		{
			{
				ResourceType.TYPE_2,
				new float[]
				{
					10f,
					20f,
					30f,
					40f,
					50f,
					60f,
					80f,
					100f,
					120f,
					150f
				}
			},
			{
				ResourceType.TYPE_3,
				new float[]
				{
					10f,
					20f,
					30f,
					40f,
					50f,
					60f,
					80f,
					100f,
					120f,
					150f
				}
			},
			{
				ResourceType.TYPE_4,
				new float[]
				{
					8f,
					16f,
					24f,
					32f,
					40f,
					48f,
					64f,
					80f,
					96f,
					120f
				}
			},
			{
				ResourceType.TYPE_5,
				new float[]
				{
					6f,
					12f,
					19f,
					25f,
					32f,
					38f,
					51f,
					64f,
					76f,
					96f
				}
			}
		};

		public int[] TROOPS_SPEED = new int[]
		{
			96000,
			48000,
			24000,
			16000,
			12000,
			8543,
			4871,
			1877,
			412,
			44,
			2
		};

		/// <summary>
		/// Has no initializer, so it defaults to 0.
		/// </summary>
		public int MONEY_MIN;

		public int MONEY_MAX = 1000;

		public int MONEY_TICK = 1000;

		public int UNIT_COST = 5;

		public int ATTACK_TIME = 100;

		public int STORY_LENGTH = 22;
	}

	/// <summary>
	/// Holds one ResourceInfo for each of the five numbered resource types.
	/// </summary>
	public class ResourceSnapshotData
	{
		public GameApi.ResourceInfo Type1;

		public GameApi.ResourceInfo Type2;

		public GameApi.ResourceInfo Type3;

		public GameApi.ResourceInfo Type4;

		public GameApi.ResourceInfo Type5;
	}

	/// <summary>
	/// Value type: assigning or returning it copies all fields, so changing a copy leaves the
	/// stored one unchanged.
	/// </summary>
	public struct ResourceInfo
	{
		public long Value;
		public long Capacity;
		public float Rate;
		public float BaseRate;
		public float HeroRate;
		public float ResearchRate;
		public float BoostRate;
		public float EndgameRate;
		public float Upkeep;
		public float RateWithoutUpkeep;
	}

	public enum ConnectionStatusType
	{
		DISCONNECTED,
		CONNECTED,
		LOGIN
	}

	/// <summary>
	/// Each member matches one ModifierCache source that is dropped when GameApi reports that
	/// property changed.
	/// </summary>
	public enum ApiPropertyType
	{
		building,
		research,
		vip,
		hero,
		boost,
		endgame
	}

	/// <summary>
	/// Every handler here that carries an old value receives it after the new one.
	/// </summary>
	public delegate void AchievementSuggestionHandler(PlayerAchievement suggestion);
	public delegate void AchievementUnlockedHandler(AchievementUnlocked.EventData data);
	public delegate void AchievementsUpdatedHandler(AchievementsData data);
	public delegate void ActiveSkillUpdateHandler(ActiveSkill newValue, ActiveSkill oldValue);
	public delegate void AllianceDetailsHandler(CALTAVIA.Network.Objects.AllianceDetails details);
	public delegate void AllianceGiftCountHandler(int count);
	public delegate void AllianceGiftDataHandler(int level, long points, long nextPoints);
	public delegate void AllianceGiftReceivedHandler(AllianceGiftData gift);
	public delegate void AllianceGiftRemovedHandler(string id);
	public delegate void AlliancePropertyChangeHandler(string property, string newValue, string oldValue, long playerId, string playerName);
	public delegate void AllianceStatusHandler(AllianceStatus status);
	public delegate void AllianceStoreHandler(int coins, Dictionary<string, int> items);
	public delegate void AnybodyInjuredHandler(bool anybodyInjured);
	/// <summary>
	/// ModifierCache subscribes with this signature to drop the source that matches the property
	/// type.
	/// </summary>
	public delegate void ApiPropertyChangedHandler(ApiPropertyType propertyType);
	public delegate void BlacklistUpdateHandler();
	public delegate void BookmarkAddedHandler(PlayerBookmark bookmark);
	public delegate void BookmarkRemovedHandler(PlayerBookmark bookmark);
	public delegate void BoostHandler(PlayerBoost boost);
	public delegate void BuildingHandler(PlayerBuilding building);
	public delegate void CasinoBoxHandler(CALTAVIA.Network.Objects.CasinoBox box);
	public delegate void CasinoRewardsHandler(int slotIndex, int rewardIndex, RewardData[] rewards);
	public delegate void ChatEventHandler(string channel, string eventName, object[] eventValues, long time);
	public delegate void ChatMemberHandler(string channel, ChatMember member, bool joined, long time);
	public delegate void ChatMessageHandler(string channel, ChatMember member, string message, long time);
	public delegate void CityWorldIdChangedHandler(int newWorldId, int oldWorldId);
	public delegate void DialogChangeHandler(string key, bool deleted);
	public delegate void DiplomacyDetailsHandler(DiplomacyDetail[] friends, DiplomacyDetail[] foes);
	public delegate void DiplomacyUpdateHandler(long[] friends, long[] foes);
	public delegate void EndgameHandler(EndgameGoal newValue, EndgameGoal oldValue);
	public delegate void EndgameInfoHandler(EndgameGoalInfo[] data);
	public delegate void EquipmentAssignedHandler(long vehicleId, int slotIndex, string key);
	public delegate void EquipmentBoostedHandler(long vehicleId, int slotIndex, long expires);
	public delegate void EventHighscoreHandler(long eventId, IEnumerable<GameEventHighscoreEntry> entries);
	public delegate void EventHistoryHandler(GameEventHistory.EventData[] history);
	public delegate void EventOverviewHandler(GameEventClassType eventClass, GameEventOverviewData[] data);
	public delegate void FindAllianceResultHandler(string query, AllianceSearchResults.AllianceSearchRecord record, bool hasMore);
	public delegate void GenericHandler<T>(T t);
	public delegate void HandleStoreUpdate(StoreData store);
	public delegate void HelpReceivedHandler(string name);
	public delegate void HelpRequestsHandler(int count);
	public delegate void HeroDetentionHandler(long start, long end);
	public delegate void HeroDispatchedHandler(bool dispatched, string troopsId);
	public delegate void HeroLevelUpHandler(int newLevel, int oldLevel, int power, int credits, int skillPoints);
	public delegate void HeroNameHandler(string newValue, string oldValue);
	public delegate void HeroSkillHandler(string key, int newValue, int oldValue);
	public delegate void HeroSkillPointsHandler(int newValue, int oldValue);
	public delegate void HeroWantedHandler(float wanted, float oldValue);
	public delegate void HeroXpHandler(long newValue, long oldValue);
	public delegate void IncomingTroopsDetailsHandler(IncomingTroopsDetails details);
	public delegate void InjuredUnitsHandler(Dictionary<string, int> injuredUnits, Dictionary<string, int> recoveringUnits);
	public delegate void InstanceCreatedHanlder(GameApi instance);
	public delegate void InvitationCountHandler(int count);
	public delegate void InvitationDataHandler(CALTAVIA.Network.Objects.InvitationData data);
	public delegate void InvitationReceivedHandler(string id, string senderName, string allianceName);
	public delegate void InvitationRemovedHandler(string id);
	public delegate void LoginStatusHandler(bool loggedIn);
	public delegate void LongPropertyChangeHandler(string key, long quantity, long oldQuantity);
	public delegate void MessageAnnouncementHandler(MessageAnnouncement announcement);
	public delegate void MessageBodyHandler(CALTAVIA.Network.Objects.MessageBody body, string headerId);
	public delegate void MessageHeaderHandle(CALTAVIA.Network.Objects.MessageHeader header);
	public delegate void MessageReceivedHandler(string id, string sender, string subject);
	public delegate void MessageUpdatedHandler(string id, long read, bool replied);
	public delegate void MessagesCountHandler(int count);
	public delegate void ModifiersInvalidatedHandler();
	public delegate void MostWantedHandler(IEnumerable<MostWantedList.MostWantedEntry> entries, bool coequal);
	public delegate void NextFreeSpinHandler(long time, bool highStakes);
	public delegate void OnlineStateChangeHandler(ChatMember member, bool online);
	public delegate void PersonalHighScoreHandler(string region, HighScoreRecord[] records);
	public delegate void PlayerInfoHandler(PlayerInfo.EventData data);
	public delegate void PlayerTaskHandler(PlayerTask task);
	public delegate void PollsHandler(PollData[] polls);
	public delegate void PropertyChangeHandler(string key, int quantity, int oldQuantity);
	public delegate void QuestCompleteHandle(QuestType type, int index, IDictionary<ResourceType, int> rewards);
	public delegate void QuestPackageHandle(QuestType type, QuestPackage package);
	public delegate void QuestStatusHandle(QuestType type, int index, PlayerQuest quest);
	public delegate void RemoteWorldsHandler(RemoteWorldData[] worlds);
	public delegate void ReportAddedHandler(PlayerReport report, bool isNew);
	public delegate void ResearchHandler(string researchKey, int researchLevel);
	public delegate void ResourceInfoHandler(CALTAVIA.Network.Messages.ResourceInfo.EventData info);
	public delegate void ResourceSnapshotHandler(ResourceSnapshotData snapshot);
	public delegate void ResourceTransferInfoHandler(string error, ResourceTransferInfo.EventData data);
	public delegate void RewardsHandler(string type, object[] args, RewardData[] rewards);
	public delegate void ShieldHandler(long until, bool holiday);
	public delegate void StoryProgressHandler(string id);
	public delegate void StringPropertyChangedHandler(string newValue, string oldValue);
	public delegate void SuggestedAllianceHandler(SuggestedAlliances.SuggestedAlliance suggestion);
	/// <summary>
	/// status is required, and the TeleportStatus payload is optional with a default of null.
	/// </summary>
	public delegate void TeleportStatusHandler(int status, TeleportStatus data = null);
	public delegate void TitlePropertyChangedHandler(long id);
	public delegate void TroopsAddedHandler(PlayerTroops troops);
	public delegate void TroopsInfoHandler(TroopsInfo.EventData info);
	public delegate void TroopsRemovedHandler(PlayerTroops troops);
	public delegate void TroopsUpdatedHandler(PlayerTroops troops);
	public delegate void UnreadMessagesHandler(int count, int allianceCount);
	public delegate void UnreadReportsHandler(int count);
	public delegate void VipStreakHandler(int value);
	public delegate void VipValueHandler(long timeStamp);
	public delegate void WorldInfoHandler(WorldStatus[] worlds, long cooldown);
	private delegate void ReLoginHandler();
}
