/*
 * Renders one row of the report list from the PlayerReport held in Report. Start reads Report
 * without a null check, so Report must be set before Start runs. Start names the GameObject after
 * the report id and fills the date, type and description labels, then sets the read/unread icon
 * and the gained-resources widget. The description depends first on Report.Unsuccessful: when it
 * is empty, the text is chosen by Subject; otherwise an error text is keyed by the Unsuccessful
 * value. GetResourceFieldName gives a localized target name when no player name is available.
 * ShowReportDetail opens the detail view, reports one acknowledgement to GameApi and switches the
 * row to the read icon.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportListEntry : MonoBehaviour
{
	/// <summary>
	/// Assigned by whoever creates the row. Start, GetResourceFieldName and UpdateResourceWidget
	/// dereference it without a null check, so it must be non-null before Start runs.
	/// </summary>
	[HideInInspector]
	public PlayerReport Report;
	
	/// <summary>
	/// UpdateIcon applies these tint and sprite pairs. Each channel is a 0–255 value divided by
	/// 255, so 165/255 gives about 0.647 for the unread green channel.
	/// </summary>
	public Color ColorUnread = new Color(0f, 165f / 255f, 1f);
	public Color ColorRead = new Color(154f / 255f, 154f / 255f, 154f / 255f);
	public string SpriteUnread = "ui_newmessage";
	public string SpriteRead = "ui_readmessage";

	/// <summary>
	/// Editor-assigned widgets. Start and its helpers write to all of them without null checks, and
	/// UpdateResourceWidget toggles the enabled flags of the last two.
	/// </summary>
	public UILabel LabelType;
	public UILabel LabelDesc;
	public UILabel LabelDate;
	public UISprite Icon;
	public UISprite ResourcesIcon;
	public UILabel ResourcesGained;

	/// <summary>
	/// Builds a localized target name from Report.Resource by joining key parts from the resource
	/// class and type. ALLIANCE, PVE and JUNKYARD pass Level as a format argument. ENDGAME looks
	/// the name up through its goal. Returns null when there is no resource and the subject is not
	/// spyPve.
	/// </summary>
	private string GetResourceFieldName()
	{
		if (Report.Resource != null)
		{
			// ALLIANCE and PVE build the same key pattern. For example, class PVE with type Foo
			// gives ui.report_detail_resources_PVE_Foo with Level as the argument.
			if (Report.Resource.ResourceClass == ResourceClass.ALLIANCE)
			{
				return GarnetecLocalization.GetFormattedValue(
					"ui.report_detail_resources_" + Report.Resource.ResourceClass + "_" + Report.Resource.Type,
					new object[] { Report.Resource.Level }
					);
			}
			else if (Report.Resource.ResourceClass == ResourceClass.PVE)
			{
				return GarnetecLocalization.GetFormattedValue(
					"ui.report_detail_resources_" + Report.Resource.ResourceClass + "_" + Report.Resource.Type,
					new object[] { Report.Resource.Level }
					);
			}
			else if (Report.Resource.ResourceClass == ResourceClass.PACKAGE)
			{
				return GarnetecLocalization.GetFormattedValue("ui.selected_Package_" + Report.Resource.Type);
			}
			else if (Report.Resource.ResourceClass == ResourceClass.JUNKYARD)
			{
				return GarnetecLocalization.GetFormattedValue("ui.selected_Junkyard_" + Report.Resource.Type + "_level", new object[] { Report.Resource.Level });
			}
			else if (Report.Resource.ResourceClass == ResourceClass.ENDGAME)
			{
				// For ENDGAME, Level is used to look up the goal. When GameApi returns no goal,
				// the result is an empty string, not null.
				var goal = GameApi.Instance.GetEndgameGoal(Report.Resource.Level);
				if (goal != null)
				{
					return GarnetecLocalization.GetFormattedValue("endgame.goal." + goal.Key);
				}
				return string.Empty;
			}
			else
			{
				// Any class not tested above falls back to the plain resource-type key, with no
				// format arguments.
				return GarnetecLocalization.GetFormattedValue("ui.selected_Resource_" + Report.Resource.Type);
			}
		}
		else
		{
			// Without a resource, only spyPve reports get a name (the fixed PVE label). Every
			// other subject reaches the null return below.
			if (Report.Subject == "spyPve")
			{
				return GarnetecLocalization.GetFormattedValue("ui.report.resourceclass_PVE");
			}
		}

		return null;
	}

	/// <summary>
	/// Shows the gained-resources icon and amount only when the report has a resource and at least
	/// one gained entry; otherwise both widgets are disabled. A single entry shows its own type
	/// icon. Several entries are summed under the TYPE_ALL sprite, so gains of 300 and 200 show as
	/// 500.
	/// </summary>
	void UpdateResourceWidget()
	{
		if (Report.Resource != null && Report.ResourcesGained != null && Report.ResourcesGained.Count > 0)
		{
			ResourcesIcon.enabled = true;
			ResourcesGained.enabled = true;

			if (Report.ResourcesGained.Count == 1)
			{
				// The loop runs exactly once here, because Count is 1; it just reads the lone
				// key/value pair.
				foreach (var resource in Report.ResourcesGained)
				{
					ResourcesIcon.spriteName = UIDefinitions.GetResourceIcon(resource.Key);
					ResourcesGained.text = NumberFormatter.Currency(resource.Value);
				}
			}
			else
			{
				int resources = 0;
				foreach (var resource in Report.ResourcesGained)
				{
					resources += resource.Value;
				}

				ResourcesIcon.spriteName = "TYPE_ALL";
				ResourcesGained.text = NumberFormatter.Currency(resources);
			}
		}
		else
		{
			ResourcesIcon.enabled = false;
			ResourcesGained.enabled = false;
		}
	}

	/// <summary>
	/// Switches the icon between the unread and read color/sprite pairs. Start calls it with the
	/// report's Unread flag, and ShowReportDetail calls it with false.
	/// </summary>
	public void UpdateIcon(bool unread)
	{
        if (unread)
        {
            Icon.color = ColorUnread;
            Icon.spriteName = SpriteUnread;
        }
        else
        {
            Icon.color = ColorRead;
            Icon.spriteName = SpriteRead;
        }
	}

	/// <summary>
	/// Runs once when Unity starts the component. The labels are not rebuilt if Report is replaced
	/// afterwards.
	/// </summary>
	void Start()
	{
		gameObject.name = Report.Id;

        // The type label key is ui.report_ followed by the raw Subject string, so every subject,
        // including ones without a case below, gets a type text.
        LabelDate.text = NumberFormatter.DurationApprox(Report.Created);
        LabelType.text = GarnetecLocalization.GetFormattedValue("ui.report_" + Report.Subject);

        // Each branch fills name, x and y for the description format. The -1 defaults remain only
        // in branches that never read them.
        string name = null;
        int x = -1;
        int y = -1;
        // A WorldId of zero or below falls back to GameApi's current world. For example, WorldId 0
        // while GameApi reports world 7 shows 7.
        int w = Report.WorldId <= 0 ? GameApi.Instance.WorldId : Report.WorldId;

        // Any non-empty Unsuccessful value skips the whole subject switch and goes to the error
        // branch instead.
        if (string.IsNullOrEmpty(Report.Unsuccessful)) // victory or defeat SUCCESSFUL ATTACK or DEFENSE
        {
            // A subject with no matching case leaves LabelDesc untouched.
            switch (Report.Subject)
            {
                // When attacking, the target is the defender. An intruder's real name is replaced
                // by the localized intruder label. A null name falls back to GetResourceFieldName,
                // which may return null or empty.
                case "attacker":
                    // if we don't see resources, we see @name directly instead of a ResourceClass
                    name = Report.DefenderReport.Name != null ?
                        (!Report.IsIntruder(Report.DefenderReport) ? Report.DefenderReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name"))
                        : GetResourceFieldName();

                    x = Report.DefenderReport.X;
                    y = Report.DefenderReport.Y;

                    // Endgame fights use their own won/lost keys, with a fifth argument: the
                    // localized goal name for Resource.Level. Other fights use the four-argument
                    // world keys.
                    if (Report.Resource != null && Report.Resource.ResourceClass == ResourceClass.ENDGAME)
                    {
                        if (Report.Won)
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_endgame_won", name, x, y, w, GameApi.Instance.LocalizedEndgameGoalName(Report.Resource.Level));
                        }
                        else
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_endgame_lost", name, x, y, w, GameApi.Instance.LocalizedEndgameGoalName(Report.Resource.Level));
                        }
                    }
                    else
                    {
                        if (Report.Won)
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_won", name, x, y, w);
                        }
                        else
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_lost", name, x, y, w);
                        }
                    }
                    break;

                case "attackee":
                    // When attacked, the opponent is the attacker. A null attacker name becomes an
                    // empty string rather than a resource name.
                    name = Report.AttackerReport.Name != null ?
                        (!Report.IsIntruder(Report.AttackerReport) ? Report.AttackerReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name"))
                        : string.Empty;

                    x = Report.AttackerReport.X;
                    y = Report.AttackerReport.Y;

                    if(Report.Resource!=null && Report.Resource.ResourceClass == ResourceClass.ENDGAME)
                    {
                        if (Report.Won)
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_endgame_won", name, x, y, w, GameApi.Instance.LocalizedEndgameGoalName(Report.Resource.Level));
                        }
                        else
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_endgame_lost", name, x, y, w, GameApi.Instance.LocalizedEndgameGoalName(Report.Resource.Level));
                        }
                    }
                    else
                    {
                        if (Report.Won)
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_won", name, x, y, w);
                        }
                        else
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world_lost", name, x, y, w);
                        }
                    }
                    break;


                // troops returning after mission
                case "troopsReturned":
                    // Shows only the resource name, without coordinates or world. LabelDesc
                    // becomes null when the report has no resource.
                    name = GetResourceFieldName();
                    LabelDesc.text = name;
                    break;


                case "spyPve":
                    {
                        // PVE scouting shows the fixed PVE label instead of any name from
                        // IntelligenceReport.
                        name = GarnetecLocalization.GetFormattedValue("ui.report.resourceclass_PVE");
                        x = Report.IntelligenceReport.X;
                        y = Report.IntelligenceReport.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;

                // we are scouting city/troops
                case "spyCity":
                    {
                        // The four scout and spied cases run the same steps: the intelligence name
                        // (or the intruder label) plus its coordinates and the world, in
                        // ui.report_detail_world.
                        name = !Report.IsIntruder(Report.IntelligenceReport) ? Report.IntelligenceReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
                        x = Report.IntelligenceReport.X;
                        y = Report.IntelligenceReport.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;
                case "spyTroops":
                    {
                        name = !Report.IsIntruder(Report.IntelligenceReport) ? Report.IntelligenceReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
                        x = Report.IntelligenceReport.X;
                        y = Report.IntelligenceReport.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;

                // we got spied on
                case "spiedCity":
                    {
                        name = !Report.IsIntruder(Report.IntelligenceReport) ? Report.IntelligenceReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
                        x = Report.IntelligenceReport.X;
                        y = Report.IntelligenceReport.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;

                case "spiedTroops":
                    {
                        name = !Report.IsIntruder(Report.IntelligenceReport) ? Report.IntelligenceReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
                        x = Report.IntelligenceReport.X;
                        y = Report.IntelligenceReport.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;

                case "resourcesReceived":
                    {
                        // Trade reports read name and coordinates from TradeTarget without an
                        // intruder check.
                        name = Report.TradeTarget.Name;
                        x = Report.TradeTarget.X;
                        y = Report.TradeTarget.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;
                case "resourcesDelivered":
                    {
                        name = Report.TradeTarget.Name;
                        x = Report.TradeTarget.X;
                        y = Report.TradeTarget.Y;
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_world", name, x, y, w);
                    }
                    break;

                case "titleReceived":
                    {
                        // A positive PlayerId gives the description key with the localized item
                        // name and the holder's name. Otherwise the ui.report_titleReceived_thedon
                        // key gets the item name alone.
                        if (Report.TitleReceived.PlayerId > 0)
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_titleReceived_description",
                                GarnetecLocalization.GetFormattedValue("item." + Report.TitleReceived.Key), Report.TitleReceived.Name);
                        }
                        else
                        {
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_titleReceived_thedon",
                                GarnetecLocalization.GetFormattedValue("item." + Report.TitleReceived.Key));
                        }
                    }
                    break;
                case "titlesAvailable":
                    {
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_titlesAvailable_sub", Report.TitlesAvailable.Position);
                    }
                    break;
                case "blackmailingReply":
                    {
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingReply_accepted_sub", Report.Blackmailing.Name, Report.Blackmailing.Tax);
                    }
                    break;
                case "blackmailingRejected":
                    {
                        LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingReply_rejected_sub", Report.Blackmailing.Name, Report.Blackmailing.Tax);
                    }
                    break;
                case "blackmailingCancelled":
                    {
                        // Both branches set the same type label. Only the description key differs:
                        // Cancelled2_sub when the blackmailing had been accepted, Cancelled_sub
                        // when it had not.
                        if (Report.Blackmailing.Accepted)
                        {
                            LabelType.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled");
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled2_sub", Report.Blackmailing.Name, Report.Blackmailing.Tax);
                        }
                        else
                        {
                            LabelType.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled");
                            LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled_sub", Report.Blackmailing.Name, Report.Blackmailing.Tax);
                        }
                    }
                    break;
            }
        }
        else //ERROR report
        {
            // Only shield and endgame errors show a target with coordinates, keyed
            // ui.report.error_<reason>_detail_world. For example, "shield" gives
            // ui.report.error_shield_detail_world. Every other reason uses
            // ui.report.error_<reason> with no arguments.
            if (Report.Unsuccessful == "shield" || Report.Unsuccessful == "endgame" )
            {
                name = Report.DefenderReport.Name != null ? Report.DefenderReport.Name : GetResourceFieldName();
                x = Report.DefenderReport.X;
                y = Report.DefenderReport.Y;
                LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report.error_" + Report.Unsuccessful + "_detail_world",
                    name, x, y, w);
            }
            else
            {
                LabelDesc.text = GarnetecLocalization.GetFormattedValue("ui.report.error_" + Report.Unsuccessful);
            }
        }

        // Placed after both branches, so the icon and the resource widget are set for every
        // report, error reports included.
        UpdateIcon(Report.Unread);
		UpdateResourceWidget();
    }

	/// <summary>
	/// Opens the detail view for this report, then calls GameApi.FakeAcknowledgeReports with a
	/// count of one and shows the read icon. Report.Unread itself is not changed here.
	/// </summary>
	public void ShowReportDetail()
	{
		UIViewManager.Instance.ShowReportView(Report, false);

		GameApi.Instance.FakeAcknowledgeReports( 1 );
        UpdateIcon(false);
	}
}
