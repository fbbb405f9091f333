/*
 * Lets the player edit their own alliance's tag, message of the day, description and join mode,
 * and sends only the fields that differ from the last loaded details. Details arrive through the
 * GameApi OnAllianceDetails event, are kept in CurrentDetails and copied into the inputs by
 * Initialize. RequestSave adds a gold precheck when the tag changes, and SaveChanges starts the
 * DoSave coroutine. DoSave fires the update requests and waits until each one finishes. It then
 * requests fresh details, so the inputs end up showing the server's values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public class UIAllianceEdit : global::UnityEngine.MonoBehaviour
{
	public global::UIInput AllianceTag;
	public global::UIInput AllianceMotd;
	public global::UIInput AllianceDescription;
	public AllianceDetails CurrentDetails;
	public UIJoinModeSwitch JoinModeSwitch;

	void Start()
	{
		GameApi.Instance.OnAllianceDetails += OnAllianceDetails;
	}

	/// <summary>
	/// Ignores details for any alliance other than the player's own. A matching reply replaces
	/// CurrentDetails and refills the inputs.
	/// </summary>
	void OnAllianceDetails(AllianceDetails details)
	{
		if(GameApi.Instance.Alliance != null && details.Id == GameApi.Instance.Alliance.Id)
		{
			CurrentDetails = details;
			Initialize();
		}
	}

	void OnDestroy()
	{
		GameApi.Instance.OnAllianceDetails -= OnAllianceDetails;
	}

	void RequestDetails()
	{
		if(GameApi.Instance.Alliance != null)
		{
			GameApi.Instance.GetAllianceDetails(GameApi.Instance.Alliance.Id);
		}
	}

	/// <summary>
	/// A changed tag goes through UIViewManager's gold precheck with 190. The save runs only if the
	/// callback reports confirmed. If the tag field is absent or unchanged, the save starts at
	/// once.
	/// </summary>
	public void RequestSave()
	{
		if(AllianceTag != null && CurrentDetails.Tag != AllianceTag.value)
		{
			UIViewManager.Instance.PrecheckGoldQuantity(190, delegate(bool confirmed)
			{
				if(confirmed)
				{
					SaveChanges();
				}
			}, true);
		}
		else
		{
			SaveChanges();
		}
	}

	public void SaveChanges()
	{
		if(CurrentDetails != null)
		{
			DisableLogging.Logger.Log("Save changes...");
			StartCoroutine(DoSave());
		}
	}

	public void HandleError(string action, string error)
	{
		// Server errors arrive with an "Error: " prefix, which is stripped before matching. For
		// example, "Error: illegal_chars" becomes "illegal_chars" and maps to the key
		// "ui.error.illegal_chars".
		error = error.Replace("Error: ", string.Empty);
		if(error == "duplicate_alliance_tag")
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.duplicate_alliance_tag"));
		}
		else if(error == "tag_illegal_length")
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.tag_illegal_length"));
		}
		else if(error == "illegal_chars")
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.illegal_chars"));
		}
		else if(error == "tag_has_brackets")
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.tag_has_brackets"));
		}
		else if(error == "description_illegal_length" || error == "motd_illegal_length")
		{
			// The two length errors build their key by appending the code. Any unmatched code
			// falls through to the generic "ui.error.server" message.
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error." + error));
		}
		else
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.server"));
		}
	}

	IEnumerator DoSave()
	{
		int errors = 0;
		// Requests are pushed in the order motd, description, join mode, tag, so they are popped
		// in reverse. Only the top request is polled. One that finishes early still waits until
		// the requests above it are popped.
		Stack<AbstractRequest> tasks = new Stack<AbstractRequest>();

		if(CurrentDetails.Motd != AllianceMotd.value)
		{
			tasks.Push(GameApi.Instance.UpdateAllianceMotd(AllianceMotd.value).watch());
		}

		if(CurrentDetails.Description != AllianceDescription.value)
		{
			tasks.Push(GameApi.Instance.UpdateAllianceDescription(AllianceDescription.value).watch());
		}

		if(CurrentDetails.JoinMode != JoinModeSwitch.CurrentType)
		{
			tasks.Push(GameApi.Instance.UpdateAllianceJoinMode(JoinModeSwitch.CurrentType).watch());
		}

		if(AllianceTag != null && CurrentDetails.Tag != AllianceTag.value)
		{
			tasks.Push(GameApi.Instance.UpdateAllianceName(AllianceTag.value, CurrentDetails.Name).watch());
		}


		while(tasks.Count > 0)
		{
			AbstractRequest t = tasks.Peek();

			if(t.Finished)
			{
				// A request that ends in ERROR with a null Error is popped without being counted,
				// so it does not block the success path.
				if(t.Status == RequestStatus.ERROR && t.Error != null)
				{
					HandleError(null, t.Error);
					errors++;
				}

				tasks.Pop();
			}

			// Polls once per frame until every pushed request has finished. With nothing changed,
			// the loop is skipped and success is shown straight away.
			yield return null;
		}

		if(errors == 0)
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.alliance_profile_update_success"));
			GetComponent<UIView>().Hide();
		}

		// Runs even after errors, so the inputs are reset to what the server actually stored.
		RequestDetails();
	}

	public void Initialize()
	{
		// Without details, this only requests them. The reply comes back through
		// OnAllianceDetails, which calls Initialize again with CurrentDetails set.
		if(CurrentDetails == null)
		{
			RequestDetails();
		}
		else
		{
			AllianceMotd.value = CurrentDetails.Motd;
			AllianceDescription.value = CurrentDetails.Description;
			JoinModeSwitch.SetType(CurrentDetails.JoinMode);

			if(AllianceTag != null)
			{
				AllianceTag.value = CurrentDetails.Tag;
			}
		}
	}
}
