/*
 * Fills a battle summary from the player's side. It picks which BattleReport belongs to the player
 * by Subject, shows the victory or defeat label, and writes both name lines. It then copies unit,
 * defense, ally and booster counts for each side into their labels. OpponentName supplies the
 * enemy's display name.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;

public class UIReportPartWarTroops : MonoBehaviour 
{
	public GameObject VictoryObject;
	public GameObject DefeatObject;

	public UILabel MyName;
	public UILabel EnemyName;

	public UILabel MyUnitsSum;
	public UILabel MyUnitsInjured;
	public UILabel MyUnitsDead;

	public UILabel MyDefensiveSum;
	public UILabel MyDefensiveDestroyed;

	public UILabel MyAlliesSum;
	public UILabel MyAlliesDestroyed;

	public UILabel MyLegends;

	public UILabel EnemyUnitsSum;
	public UILabel EnemyUnitsInjured;
	public UILabel EnemyUnitsDead;

	public UILabel EnemyDefensiveSum;
	public UILabel EnemyDefensiveDestroyed;

	public UILabel EnemyAlliesSum;
	public UILabel EnemyAlliesDestroyed;

	public UILabel EnemyLegends;

	void Start () 
	{
	
	}

	/// <summary>
	/// Returns the enemy's name, or the intruder label when the enemy is an intruder. With no name,
	/// it uses a label keyed by the report's resource class. With neither, it returns a literal
	/// question mark.
	/// </summary>
	private static string OpponentName( PlayerReport.BattleReport enemyReport, PlayerReport report )
	{
        if (enemyReport.Name != null)
            return !report.IsIntruder(enemyReport) ? enemyReport.Name : GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
        else if (report.Resource != null)
            return GarnetecLocalization.GetFormattedValue("ui.report.resourceclass_" + report.Resource.ResourceClass);
        else
            return "?";
	}

	public void SetReport( PlayerReport report )
	{
		PlayerReport.BattleReport my, enemy;

		// Only the attacker subject puts the player on the attacking side; every other subject
		// treats the player as defender.
		if (report.Subject == PlayerReport.SubjectTypes.attacker)
		{
			my = report.AttackerReport;
			enemy = report.DefenderReport;
		}
		else
		{
			my = report.DefenderReport;
			enemy = report.AttackerReport;
		}

		// Exactly one of the two objects stays active, and each must carry a UILabel. Endgame
		// battles use their own victory and defeat keys.
		if(report.Won)
		{
			VictoryObject.SetActive(true);
			VictoryObject.GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue( report.BattleType == PlayerReport.BattleTypeType.endgame ? "ui.victory_endgame" : "ui.victory" );
			DefeatObject.SetActive(false);
		}
		else
		{
			VictoryObject.SetActive(false);
			DefeatObject.SetActive(true);
			DefeatObject.GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue( report.BattleType == PlayerReport.BattleTypeType.endgame ? "ui.defeat_endgame" : "ui.defeat" );
		}

		// A WorldId of zero or below falls back to the current world; the enemy line repeats the
		// same test inline.
		int w = report.WorldId <= 0 ? GameApi.Instance.WorldId : report.WorldId;

		// The player's own name is shown as is, without the intruder replacement that OpponentName
		// applies.
		MyName.text  = string.Format("{0} (X:{1} Y:{2} S:{3})", my.Name, my.X, my.Y, w);
        EnemyName.text = string.Format("{0} (X:{1} Y:{2} S:{3})", OpponentName(enemy, report), 
            enemy.X, enemy.Y, report.WorldId <= 0 ? GameApi.Instance.WorldId : report.WorldId);

		// set data
		MyUnitsSum.text = NumberFormatter.Currency(my.Units);
		MyUnitsInjured.text = NumberFormatter.Currency(my.UnitsInjured);
		MyUnitsDead.text = NumberFormatter.Currency(my.UnitsKilled);

		MyDefensiveSum.text = NumberFormatter.Currency(my.Defenses);
		MyDefensiveDestroyed.text = NumberFormatter.Currency(my.DefensesLost);

		MyAlliesSum.text = NumberFormatter.Currency(my.Allies);
		MyAlliesDestroyed.text = NumberFormatter.Currency(my.AlliesKilled);

		// The two Legends labels are optional, and a missing one only logs a warning. All the
		// other labels are written without null checks.
		if(MyLegends != null) {
			MyLegends.text = my.Boosters.ToString();
		}
		else {
			DisableLogging.Logger.LogWarning("MyLegends reference not set!");
		}

		EnemyUnitsSum.text = NumberFormatter.Currency(enemy.Units);
		EnemyUnitsInjured.text = NumberFormatter.Currency(enemy.UnitsInjured);
		EnemyUnitsDead.text = NumberFormatter.Currency(enemy.UnitsKilled);

		EnemyDefensiveSum.text = NumberFormatter.Currency(enemy.Defenses);
		EnemyDefensiveDestroyed.text = NumberFormatter.Currency(enemy.DefensesLost);

		EnemyAlliesSum.text = NumberFormatter.Currency(enemy.Allies);
		EnemyAlliesDestroyed.text = NumberFormatter.Currency(enemy.AlliesKilled);

		if(EnemyLegends != null) {
			EnemyLegends.text = enemy.Boosters.ToString();
		}
		else {
			DisableLogging.Logger.LogWarning("EnemyLegends reference not set!");
		}
	}
}
