/*
 * Takes the player from a requirement type to the screen where it can be met. ShowGuide dispatches
 * on GuideType to a private routine. Each routine opens a view, selects a base slot or building,
 * or shows an explanatory dialog through UIOverlay. Building guides search BaseMap.Slots for a
 * matching building or an empty slot of the right category. The unit guide checks for the factory
 * and the unlock state and can chain into the research guide once its dialog closes. Types without
 * a case do nothing.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using UnityEngine;
using System.Linq;

public class UIPlayerGuide : MonoBehaviour {

	public void ShowGuide(GuideType type, string requirementKey=null, int requirementValue=-1)
	{
		switch(type)
		{
		case GuideType.Building:
			GuideBuilding(requirementKey); break;
		case GuideType.BuildingCount:
			// BuildingCount asks for an empty slot instead of an existing building.
			GuideBuilding(requirementKey, newBuildingNeeded: true); break;
		case GuideType.Research:
			GuideResearch(requirementKey); break;
		case GuideType.ResourceRate:
			GuideRate(requirementKey); break;
		case GuideType.HireUnit:
			GuideHireUnit(requirementKey); break;
		case GuideType.HireDefenseUnit:
			GuideHireUnit(requirementKey); break;
		case GuideType.Spy:
			GuideWorldmapInfo("guide.info_spy"); break;
		case GuideType.AttackPvP:
			GuideWorldmapInfo("guide.info_pvp"); break;
		case GuideType.AttackRaid:
			GuideWorldmapInfo("guide.info_raid"); break;
		case GuideType.AttackRaidStory:
			GuideStory(); break;
		case GuideType.HeroLevel:
			GuideHero(); break;
		case GuideType.Missions:
			GuideMissions(); break;
		case GuideType.JoinAlliance:
			GuideJoinAlliance(); break;
		case GuideType.CollectPackages:
			GuideWorldmapInfo("guide.info_collect"); break;
		case GuideType.Craft:
			GuideCrafting(); break;
		}
	}
	
	private void GuideBuilding(string buildingKey, bool newBuildingNeeded=false, bool findLowestLevel=false, bool findEmptySlots=false)
	{
		BuildingDefinition b = GameMetaData.FindBuilding(buildingKey);
		BaseBuildingSlot slot = null;

		// With newBuildingNeeded, the last empty slot of the building's category in iteration
		// order wins, because each match overwrites slot.
		if(newBuildingNeeded)
		{
			foreach(KeyValuePair <int, BaseBuildingSlot> kvp2 in BaseMap.Slots)
			{
				if(kvp2.Value.CurrentBuildingInstance == null && kvp2.Value.Category == b.Category)
				{
					slot = kvp2.Value;
				}
			}
		}
		else
		{
			//get the slot/building to highlight
			if(!newBuildingNeeded)
			{
				foreach(KeyValuePair <int, BaseBuildingSlot> kvp2 in BaseMap.Slots)
				{
					// Among existing buildings with the same definition id, the default keeps the
					// highest level and findLowestLevel keeps the lowest. The comparisons are
					// strict, so ties keep the first one found. Levels 3, 5, 5 give the first
					// level-5 building by default and the level-3 one with findLowestLevel.
					if(kvp2.Value.CurrentBuildingInstance != null && kvp2.Value.CurrentBuildingInstance.Definition.Id == b.Id)
					{
						if(!findLowestLevel) 
						{
							if(slot == null || slot.CurrentBuildingInstance == null || slot.CurrentBuildingInstance.Level < kvp2.Value.CurrentBuildingInstance.Level ) 
							{
								UnityEngine.Debug.Log("Found slot -> Building instance is SET and level is LOWER.");
								slot = kvp2.Value;
							}
						}
						else
						{
							if(slot == null || slot.CurrentBuildingInstance == null || slot.CurrentBuildingInstance.Level > kvp2.Value.CurrentBuildingInstance.Level ) 
							{
								UnityEngine.Debug.Log("Found slot -> Building instance is SET and level is HIGHER.");
								slot = kvp2.Value;
							}
						}
					}
					else if(findEmptySlots && slot == null && kvp2.Value.CurrentBuildingInstance == null && kvp2.Value.Category == b.Category) 
					{
						UnityEngine.Debug.Log("Found slot -> Building instance NOT SET");
						slot = kvp2.Value;
					}
				}

				// If nothing matched, the last empty slot of the category is used, whatever the
				// flags.
				if(slot == null){
					foreach(KeyValuePair <int, BaseBuildingSlot> kvp2 in BaseMap.Slots)
					{
						if(kvp2.Value.CurrentBuildingInstance == null && kvp2.Value.Category == b.Category) 
						{
							UnityEngine.Debug.Log("NOTHING FOUND -> Found slot -> Building instance NOT SET");
							slot = kvp2.Value;
						}
					}
				}
			}
		}

		if(slot != null)
		{
			UnityEngine.Debug.Log("We found slot id: " + slot.Slot.Id);
			// An empty slot is selected and, for non-unique buildings, the upgrade view opens at
			// level 1. An occupied slot selects its building and highlights the upgrade menu
			// instead.
			if(slot.CurrentBuildingInstance == null)
			{
				UnityEngine.Debug.Log("Select slot, because we do not have a building on it.");
				UIViewManager.Instance.ForceShowBaseView();
				UIView.CloseAllViews();
				slot.SelectSlot();
				ScrollToSlot(slot);
				if(!b.Unique)UIViewManager.Instance.ShowBuildingUpgradeView(b, 1);
			}
			else
			{
				UnityEngine.Debug.Log("Select building, because we have a building on it.");
				UIViewManager.Instance.ForceShowBaseView();
				UIView.CloseAllViews();
				slot.BuildingObject.Select();
				if(!b.Unique)UIActionOptions.Instance.HighlightCurrentMenu(ActionOption.Upgrade);
				ScrollToSlot(slot);
			}
		}
		else
		{
			// Shown when no building and no empty slot of the category exists.
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("guide.error_no_slot_left"));
		}
	}
	
	private void ScrollToSlot(BaseBuildingSlot slot)
	{
		UIViewManager.Instance.ForceShowBaseView();
		UIOverlay.Instance.ShowPointer(slot.gameObject);
		UIOverlay.Instance.Pointer.RemoveFollowTransform();
		UIOverlay.Instance.HidePointer();
	}
	
	private void GuideStory()
	{
		//find storybookmark
		PlayerBookmark story = null;
		// The last story bookmark in iteration order is used; without one, nothing happens.
		foreach(PlayerBookmark pb in GameApi.Instance.Bookmarks.Values)
		{
			if(pb.Type == PlayerBookmark.BookmarkType.STORY) 
			{
				story = pb;
			}
		}
		
		
		if(story!=null)
		{
			UIViewManager.Instance.JumpToCoordinates( story.X, story.Y );
			UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_raidstory"));
		}
	}
	
	private void GuideWorldmapInfo(string key)
	{
		UIViewManager.Instance.ForceShowWorldView();
		UIOverlay.Instance.ShowSingleDialog( GarnetecLocalization.GetFormattedValue(key) );
	}
	
	private void GuideHero()
	{
		UIViewManager.Instance.HeroView.Show();
		
		// The label is found by its absolute hierarchy path, so renaming or moving any object on
		// that path breaks this lookup.
		GameObject go = GameObject.Find("/UI Root/HeroOverview/Content/ContentMain/XPLevel/LabelLevel");
		UICustomTooltip.Instance.Show("guide.info_hero_level", go.transform,"ui_hilfe",true);
	}
	
	private void GuideMissions()
	{
		UIViewManager.Instance.MissionOverview.Show();
		UIViewManager.Instance.MissionOverview.GetComponentInChildren<UITabManager>().ShowTab(1); // side
	}
	
	private void GuideCrafting()
	{
		UIViewManager.Instance.WorkshopView.Show();
	}
	
	private void GuideJoinAlliance()
	{
		UIViewManager.Instance.ShowAllianceView();
		UIOverlay.Instance.ShowSingleDialog( GarnetecLocalization.GetFormattedValue("guide.info_alliance_join") );
	}
	
	private void GuideHireUnit(string unitKey)
	{
		UnitDefinition u = GameMetaData.FindUnit(unitKey);
		
		if(u!=null)
		{
			// Traps skip the factory check. Any other unit needs a building with key unit_factory,
			// or a notification is shown and nothing else happens.
			if(!u.Trap)
			{
				// check if factory is present
				var factory = GameApi.Instance.GetBuildingByKey("unit_factory");
				if(factory==null)
				{
					UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("guide.error_unit_factory"));
					return;
				}
			}
			
			// check if unit is researched
			if(GameApi.Instance.UnitIsUnlocked(u.Key))
			{
				UIViewManager.Instance.ShowRecruitmentTaskView(u);
			}
			else
			{
				UIOverlay.Instance.ShowSingleDialog( GarnetecLocalization.GetFormattedValue("guide.info_unit_research_"+(!u.Trap? "unit":"trap")), 
                    (obj) =>
                    {
           		        GuideResearch(unitKey);
                    }
				);
			}
		}
		else
		{
			// An unknown unit key only logs an error.
			UnityEngine.Debug.LogError("Guide to unit " + unitKey + " not found!");
		}
	}

	private void GuideResearch(string key)
	{
		ResearchDefinition r = GameMetaData.FindResearch(key);
		// ActiveSkill research opens the hero research overview and all others the main research
		// overview; both scroll to the key.
		if(r.Category == ResearchCategory.ActiveSkill)
		{
			UIViewManager.Instance.HeroResearchOverview.Show();
			UIViewManager.Instance.HeroResearchOverview.GetComponent<UIResearchView>().ScrollToResearch(key);
		}
		else
		{
			UIViewManager.Instance.ResearchOverview.Show();
			UIViewManager.Instance.ResearchOverview.GetComponent<UIResearchView>().ScrollToResearch(key);
		}
	}
	
	private void GuideRate(string resourceRateType)
	{
		// Each of the five types shows a rate dialog naming the modifier and building, then guides
		// to that building, e.g. "TYPE_3" to "resource_type3". The guide picks the lowest-level
		// existing one, or else an empty slot of its category.
		switch(resourceRateType)
		{
		case "TYPE_1":
			{
				UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_rate_building", GarnetecLocalization.GetFormattedValue(ModifierType.type1Rate), GarnetecLocalization.GetFormattedValue("building.resource_type1")));
				GuideBuilding("resource_type1", findLowestLevel: true, findEmptySlots: true);
				break;
			}
		case "TYPE_2":
			{
				UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_rate_building", GarnetecLocalization.GetFormattedValue(ModifierType.type2Rate), GarnetecLocalization.GetFormattedValue("building.resource_type2")));
				GuideBuilding("resource_type2", findLowestLevel: true, findEmptySlots: true);
				break;
			}
		case "TYPE_3":
			{
				UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_rate_building", GarnetecLocalization.GetFormattedValue(ModifierType.type3Rate), GarnetecLocalization.GetFormattedValue("building.resource_type3")));
				GuideBuilding("resource_type3", findLowestLevel: true, findEmptySlots: true);
				break;
			}
		case "TYPE_4":
			{
				UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_rate_building", GarnetecLocalization.GetFormattedValue(ModifierType.type4Rate), GarnetecLocalization.GetFormattedValue("building.resource_type4")));
				GuideBuilding("resource_type4", findLowestLevel: true, findEmptySlots: true);
				break;
			}
		case "TYPE_5":
			{
				UIOverlay.Instance.ShowSingleDialog(GarnetecLocalization.GetFormattedValue("guide.info_rate_building", GarnetecLocalization.GetFormattedValue(ModifierType.type5Rate), GarnetecLocalization.GetFormattedValue("building.resource_type5")));
				GuideBuilding("resource_type5", findLowestLevel: true, findEmptySlots: true);
				break;
			}
		default:
			{
				// Any other string only logs an error.
				UnityEngine.Debug.LogError("Guide to resource rate " + resourceRateType + " not found!");
				break;
			}
		}
	}
}
