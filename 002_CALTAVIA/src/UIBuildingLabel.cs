/*
 * Fills and highlights the floating name label for world buildings and map troops. Each SetName
 * overload picks a colour by ownership: intruders get ColorIntruder and a localized intruder name,
 * the player's own objects turn green, and alliance members turn cyan. Other objects get
 * DefaultColor for buildings or red for troops. Both overloads then show a friendly or hostile
 * diplomacy icon, or hide it. Select and Unselect play the tween forward or back and move the
 * background, icon and text to higher or lower draw depths.
 */
using UnityEngine;

public class UIBuildingLabel : MonoBehaviour
{
	public UILabel Label;
	public UITweenGroup Tween;
	public UISprite WantedSprite;
	public Color DefaultColor;
    public Color ColorIntruder = new Color(1.0f, 0.0f, 0.75f);
	public UISprite DiplomacySprite;

	void Start()
	{
	}

	void OnSpawned()
	{
		// On spawn, moves the label to a far-off point, clearing any position left from its last
		// use.
		transform.position = new Vector3(-1000.0f, 1000.0f, 1000.0f);
	}

	void OnDespawned()
	{
		
	}

	public void SetName(ClickableWorldBuilding building)
	{
        if (building.IsIntruder())
        {
            WantedSprite.enabled = false;
            Label.color = ColorIntruder;
            // The tween starts from a darkened intruder colour: (1, 0, 0.75) times 0.8 gives (0.8,
            // 0, 0.6). Colour multiplication also scales alpha, from 1 to 0.8.
            Label.gameObject.GetComponent<TweenColor>().from = Label.color * 0.8f;
            // The gold style is removed in every branch that does not apply it, so a style set by
            // an earlier call on this label does not linger.
            Label.RemoveStyle<FFLabelGoldFx>();

            Label.text =
                GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
        }
        else
        {
            if (building.PlayerWanted == true)
            {
                this.WantedSprite.enabled = true;
            }
            else
            {
                this.WantedSprite.enabled = false;
            }

            // The own-player check comes first, so the player's own building stays green even
            // though it also matches the alliance id.
            if(building.PlayerId == GameApi.Instance.PlayerId)
            {
                Label.color = Color.green;
                // The TweenColor start value is kept equal to the new tint in each ownership case.
                Label.gameObject.GetComponent<TweenColor>().from = Color.green;
            }
            else if (GameApi.Instance.Alliance != null && building.AllianceId == GameApi.Instance.Alliance.Id)
            {
                Label.color = Color.cyan;
                Label.gameObject.GetComponent<TweenColor>().from = Color.cyan;
            }
            else
            {
                Label.color = DefaultColor;
                Label.gameObject.GetComponent<TweenColor>().from = DefaultColor;
            }
            
            this.Label.text = building.OwnerName;
            // Only a player building owned by TheDonId gets the gold style.
            if(building.IsPlayer && building.PlayerId == GameApi.Instance.TheDonId){
                Label.ApplyStyle<FFLabelGoldFx>();
            } else {
                Label.RemoveStyle<FFLabelGoldFx>();
            }
        }

        // diplomacy
        if (building.IsFriendAlliance())
        {
            // friendly
			
			this.DiplomacySprite.gameObject.SetActive(true);
            // Friendly is checked before hostile, so an object reporting both shows the friendly
            // icon.
            this.DiplomacySprite.spriteName = "diplomacy_friendly_small";
        }
        else if (building.IsFoeAlliance())
        {
            // hostile
			
			this.DiplomacySprite.gameObject.SetActive(true);
            this.DiplomacySprite.spriteName = "diplomacy_hostile_small";
        }
        else
        {
            // normal, dont show
			
			this.DiplomacySprite.gameObject.SetActive(false);
        }
	}

	public void SetName(MapTroop troop)
	{
        // Re-enables the text and drops the gold style up front, since troop labels never use it
        // and this label may carry it from an earlier call.
        this.Label.enabled = true;
		
		Label.RemoveStyle<FFLabelGoldFx>();

        if (troop.IsIntruder())
        {
            WantedSprite.enabled = false;
            Label.color = ColorIntruder;

            Label.text =
                GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
        }
        else
        {
            // Troops never show the wanted marker.
            this.WantedSprite.enabled = false;

            if (troop.IsMine)
            {
                Label.color = Color.green;
            }
            else if (GameApi.Instance.Alliance != null && troop.IsAllied)
            {
                // IsAllied counts only while the player belongs to an alliance; otherwise the
                // troop falls through to red.
                Label.color = Color.cyan;
            }
            else
            {
                Label.color = Color.red;
            }

            this.Label.text = troop.GetName();
        }

        // diplomacy
        if (troop.IsFriendAlliance())
        {
            // friendly
            this.DiplomacySprite.gameObject.SetActive(true);
            this.DiplomacySprite.spriteName = "diplomacy_friendly_small";
        }
        else if (troop.IsFoeAlliance())
        {
            // hostile
            this.DiplomacySprite.gameObject.SetActive(true);
            this.DiplomacySprite.spriteName = "diplomacy_hostile_small";
        }
        else
        {
            // normal, dont show
            this.DiplomacySprite.gameObject.SetActive(false);
        }
    }

	public void Select()
	{
		Tween.Play();
		
		// The search includes inactive children, and parts are matched by exact GameObject name.
		Transform[] childTransforms = this.GetComponentsInChildren<Transform>(true);
		foreach(Transform child in childTransforms)
		{
			if(child.gameObject.name == "Background")
			{
				// Selected depths 15, 16 and 17 keep the order background, icon, text, and lift
				// this label above unselected ones.
				child.GetComponent<UISprite>().depth = 15;
			}
			if(child.gameObject.name == "Diplomacy")
			{
				child.GetComponent<UISprite>().depth = 16;
			}
			if(child.gameObject.name == "Label")
			{
				child.GetComponent<UIWidget>().depth = 17;
			}
		}
	}
	
	public void Unselect()
	{
		Tween.PlayReverse();
		
		Transform[] childTransforms = this.GetComponentsInChildren<Transform>(true);
		foreach(Transform child in childTransforms)
		{
			if(child.gameObject.name == "Background")
			{
				// Restores the unselected order of 0, 1 and 2.
				child.GetComponent<UISprite>().depth = 0;
			}
			if(child.gameObject.name == "Diplomacy")
			{
				child.GetComponent<UISprite>().depth = 1;
			}
			if(child.gameObject.name == "Label")
			{
				child.GetComponent<UIWidget>().depth = 2;
			}
		}
	}
}
