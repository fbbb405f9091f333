/*
 * Fills the detail panel of a scouting report from report.IntelligenceReport: name line, alliance,
 * scouted resources, leader, defenses, troops, boosts and buildings. Each part is shown or hidden
 * by what the report holds and by its Level. Defense and troop texts are built by appending lines
 * to one label, and a TroopsPrecision other than 1 marks counts as approximate with a ~ prefix.
 * When per-unit dictionaries exist, units are grouped under category headings; otherwise only
 * per-category totals are listed. After every part is set, the table layout is refreshed and
 * Envelope, if assigned, is executed.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

public class UIReportPartScoutDetails : MonoBehaviour 
{
	public UITable Table;
	public EnvelopContent Envelope;
	public UILabel NameLabel;
	public UILabel AllianceLabel;
	public UILabel TroopsLabel;
	public UILabel BuildingsLabel;
	public UILabel DefenseLabel;
	public UILabel BoostsLabel;
	public GameObject DefensePart;	
	public GameObject HeroPart;	
	public UISprite HeroPicture;
	public UILabel HeroName;
	public UILabel HeroLevel;
	public UILabel HeroStatus;
	public UIStarBar HeroWantedBar;
	public UILabel HeroBounty;

	public GameObject ResourcesPart;
	public UILabel ResourceType1;
	public UILabel ResourceType2;
	public UILabel ResourceType3;
	public UILabel ResourceType4;
	public UILabel ResourceType5;
	
	/// <summary>
	/// IntelligenceReport and its Buildings collection are dereferenced without checks, so both
	/// must be non-null.
	/// </summary>
	public void SetReport(PlayerReport report)
	{
		string name;
		var intruder = report.IsIntruder(report.IntelligenceReport);

        // A spyPve target gets the fixed PVE label even if it is flagged as an intruder. For other
        // targets, an intruder's name is replaced by the intruder label.
        if (report.Subject == PlayerReport.SubjectTypes.spyPve)
        {
            name = GarnetecLocalization.GetFormattedValue("ui.report.resourceclass_PVE");
        }
        else if (intruder)
        {
            name = GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
        }
        else
        {
            name = report.IntelligenceReport.Name;
        }
		
		int world = report.WorldId <= 0 ? GameApi.Instance.WorldId : report.WorldId;

		NameLabel.text = string.Format("{0} (X:{1} Y:{2} S:{3})", name, report.IntelligenceReport.X, report.IntelligenceReport.Y, world);

		if(string.IsNullOrEmpty(report.IntelligenceReport.Alliance) ||
			intruder)
		{
			AllianceLabel.gameObject.SetActive (false);
		}
		else
		{
			AllianceLabel.text = report.IntelligenceReport.Alliance;
		}

		// Resources appear only when the object exists and HasResources is true. The five TYPE_
		// fields fill the five labels in order.
		if(report.IntelligenceReport.Resources != null && report.IntelligenceReport.Resources.HasResources)
		{
			ResourcesPart.SetActive(true);
			ResourceType1.text = NumberFormatter.Currency( report.IntelligenceReport.Resources.TYPE_1 );
			ResourceType2.text = NumberFormatter.Currency( report.IntelligenceReport.Resources.TYPE_2 );
			ResourceType3.text = NumberFormatter.Currency( report.IntelligenceReport.Resources.TYPE_3 );
			ResourceType4.text = NumberFormatter.Currency( report.IntelligenceReport.Resources.TYPE_4 );
			ResourceType5.text = NumberFormatter.Currency( report.IntelligenceReport.Resources.TYPE_5 );
		}
		else
		{
			ResourcesPart.SetActive(false);
		}


		// The leader block needs a non-PVE subject, a Hero entry and an intelligence Level of at
		// least 3. For example, Level 2 hides it even when Hero is set.
		if(report.Subject != PlayerReport.SubjectTypes.spyPve &&
			report.IntelligenceReport.Hero != null && report.IntelligenceReport.Level >= 3)
		{
			HeroPart.SetActive (true);
			
			var leader = report.IntelligenceReport.Hero;

			HeroPart.SetActive(true);
			if(leader.Present)
			{
				HeroPicture.alpha = 1f;
				HeroStatus.text = GarnetecLocalization.GetFormattedValue("ui.report_hero_present");
			}
			else
			{
				// An absent leader keeps the portrait but dims it to 40% alpha.
				HeroPicture.alpha = 0.4f;
				HeroStatus.text = GarnetecLocalization.GetFormattedValue("ui.report_hero_not_present");
			}

			HeroName.text = leader.Name;
			HeroLevel.text = leader.Level.ToString();
			HeroPicture.spriteName = UIHeroPortrait.GetSpriteName( leader.Portrait );
			// Float division turns the wanted level into a bar fraction: 3 gives 0.6, and 5 gives
			// 1.
			HeroWantedBar.Value = leader.WantedLevel / 5f;
			HeroBounty.text = NumberFormatter.Currency( leader.Bounty );
		}
		else
		{
			HeroPart.SetActive (false);
		}

		// Defense text is built only when HasTraps is true. It starts with the heading, then adds
		// the total when positive, labelled exact only if TroopsPrecision is 1.
		if ( report.IntelligenceReport.HasTraps )
		{
			DefensePart.SetActive( true );
			DefenseLabel.text = string.Empty;

			DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_title_defense") + "\n\n";

			if(report.IntelligenceReport.DefenseTotal > 0)
			{
				if(report.IntelligenceReport.TroopsPrecision != 1)
				    DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_defense_approx", report.IntelligenceReport.DefenseTotal) + "\n\n";
				else
				    DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_defense_exact", report.IntelligenceReport.DefenseTotal) + "\n\n";
			}

			if(report.IntelligenceReport.Traps != null)
			{
				var prefix = string.Empty;
				if(report.IntelligenceReport.TroopsPrecision != 1)
				{
					prefix = "~";
				}

				// TrapsTypes is iterated without a null check, so it must exist whenever Traps
				// does. A unit is listed when its count is positive and "anti_" plus its
				// lowercased category equals the lowercased key; category Foo matches key
				// anti_foo. The flag records whether the heading has already been written, so each
				// heading appears once.
				foreach(var trapCategory in report.IntelligenceReport.TrapsTypes)
				{
					var isEmpty = false;

					foreach(var unit in report.IntelligenceReport.Traps)
					{
						if(unit.Value > 0)
						{
							// The unit definition is used without a null check, so every key in
							// Traps must be a known unit.
							var unitDef = GameMetaData.FindUnit( unit.Key );

							if("anti_"+unitDef.Category.ToString().ToLower() == trapCategory.Key.ToLower())
							{
								if(isEmpty == false)
								{
									DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + trapCategory.Key.ToLower()) + "\n";
									isEmpty = true;
								}
								DefenseLabel.text += unitDef.DisplayName + ": " + prefix + NumberFormatter.Currency(unit.Value) + "\n";
							}
						}
					}
				}
			}
			else if(report.IntelligenceReport.TrapsTypes != null)
			{
				var prefix = string.Empty;
				if(report.IntelligenceReport.TroopsPrecision != 1)
				{
					prefix = "~";
				}

				foreach(var trapCategory in report.IntelligenceReport.TrapsTypes)
				{
					// Without per-unit data, each category with a positive total gets one line:
					// the category label, a colon, the ~ prefix when approximate, and the
					// formatted total.
					if(trapCategory.Value <= 0)
						continue;
					DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + trapCategory.Key.ToLower()) + ": " + prefix + NumberFormatter.Currency( trapCategory.Value ) + "\n";
				}
			}

			// From Level 3 up, a DefenseTotal of zero or below appends the none line after any
			// listed traps.
			if(report.IntelligenceReport.Level >= 3 && report.IntelligenceReport.DefenseTotal <= 0)
			{
				DefenseLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_defense_none");
			}

		}
		else
		{
			DefensePart.SetActive( false );
		}

		// Troops follow the defense scheme, but the category match has no anti_ prefix, the
		// section is never hidden, and the none line already applies from Level 2.
		TroopsLabel.text = string.Empty;

        TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_title_troops") + "\n\n";

        if (report.IntelligenceReport.TroopsTotal > 0)
        {
			if(report.IntelligenceReport.TroopsPrecision != 1)
			    TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_troops_approx", report.IntelligenceReport.TroopsTotal) + "\n\n";
			else
			    TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_troops_exact", report.IntelligenceReport.TroopsTotal) + "\n\n";

        }

		if(report.IntelligenceReport.Troops != null)
		{
			var prefix = string.Empty;
			if(report.IntelligenceReport.TroopsPrecision != 1)
			{
				prefix = "~";
			}

			// TroopsTypes is iterated without a null check, so it must exist whenever Troops does.
			foreach(var unitCategory in report.IntelligenceReport.TroopsTypes)
			{
				var isEmpty = false;

				foreach(var unit in report.IntelligenceReport.Troops)
				{
					if(unit.Value > 0)
					{
						var unitDef = GameMetaData.FindUnit( unit.Key );

						if(unitDef.Category.ToString().ToLower() == unitCategory.Key.ToLower())
						{	
							if(isEmpty == false)
							{	
								TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + unitCategory.Key.ToLower()) + "\n";
								isEmpty = true;
							}
							TroopsLabel.text += unitDef.DisplayName + ": " + prefix + NumberFormatter.Currency(unit.Value) + "\n";
						}
					}
				}
			}
		}
		else if(report.IntelligenceReport.TroopsTypes != null)
		{
			var prefix = string.Empty;
			if(report.IntelligenceReport.TroopsPrecision != 1)
			{
				prefix = "~";
			}

			foreach(var unitCategory in report.IntelligenceReport.TroopsTypes)
			{
				if(unitCategory.Value <= 0)
					continue;

				TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + unitCategory.Key.ToLower()) + ": " + prefix + NumberFormatter.Currency( unitCategory.Value ) + "\n";
			}

		}

		if(report.IntelligenceReport.Level >= 2 && report.IntelligenceReport.TroopsTotal <= 0)
		{
			TroopsLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_troops_none");
		}

		//Boosts
        BoostsLabel.text = string.Empty;

		// A null Boosts array leaves the label empty, and an empty array shows the no-boosts line.
		// Ids that FindItem does not resolve are skipped silently.
		if(report.IntelligenceReport.Boosts != null)
		{
            BoostsLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_title_boosts")+"\n\n";

            if(report.IntelligenceReport.Boosts.Length == 0)
            {
                BoostsLabel.text += GarnetecLocalization.GetFormattedValue("ui.report_body_noboosts") + "\n";
            }
            else
            {
    			foreach(var boost in report.IntelligenceReport.Boosts)
    			{
    				var boostName = GameMetaData.FindItem(boost);
    				if(boostName != null)
    				{
    					BoostsLabel.text += boostName.DisplayName + "\n";
    				}
    			}
            }
		}
		
		// Buildings
		BuildingsLabel.gameObject.SetActive (true);
		BuildingsLabel.text = string.Empty;

		// The label is activated just above, so hiding from a previous report is undone, then
		// hidden again here when there are no buildings. FindBuilding's result is not
		// null-checked, so every building type must be known.
		if(report.IntelligenceReport.Buildings.Count > 0)
		{

            BuildingsLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_title_buildings") + "\n\n";

			foreach (var building in report.IntelligenceReport.Buildings)
			{
				var def = GameMetaData.FindBuilding( building.Type );
				BuildingsLabel.text += GarnetecLocalization.GetFormattedValue("ui.building_level", def.DisplayName, building.Level) + " x" + building.Count + "\n";
			}
		}
		else
		{
			BuildingsLabel.gameObject.SetActive (false);
		}

		// Layout is requested three ways: the delayed helper, an immediate Reposition, and the
		// repositionNow flag, which NGUI's UITable handles on a later update. Envelope runs in
		// between, so the table picks up label sizes changed above.
		UIExtensions.DelayedReposition(Table);		
		Table.Reposition();

		if(Envelope != null)
		{
			Envelope.Execute();
		}
		
		Table.repositionNow = true;
	}
}
