/*
 * Fills this object's label with the regional highscore tab title, formatted with the current
 * region name.
 */
using UnityEngine;

public class UIRegionalHighscoreLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.highscore_tab_players_regional", GameApi.Instance.RegionName);
    }
	
}
