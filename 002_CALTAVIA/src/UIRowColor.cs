/*
 * Alternates row background colors per named group through a static map shared by every instance,
 * so rows get OddColor on every second row in the order their Start runs.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using System.Collections.Generic;

public class UIRowColor : MonoBehaviour {

    public string Group;
	public Color OddColor;
	
    private UISprite Sprite;

    private static Dictionary<string, bool> Groups;

    void Awake() {
        if(Groups == null) {
            Groups = new Dictionary<string, bool>();
        }
    }

	// Use this for initialization
	void Start () {
        Sprite = GetComponent<UISprite>();
        if(!Groups.ContainsKey(Group)) {
            Groups.Add(Group, false);
        }
        if(Groups[Group]) {
            Sprite.color = OddColor;
        }
        // For example, the first row of a group keeps its color and the second gets OddColor.
        // ResetGroup makes the next row start uncolored again.
        Groups[Group] = !Groups[Group];
    }

    public static void ResetGroup(string group) {
        if(Groups.ContainsKey(group)) {
            Groups[group] = false;
        }
    }
}
