/*
 * A form that creates a blackmailing relation against the alliance in AllianceId, with a tax
 * percentage and a message. Tax input is clamped to 1..20 and the form is reset when the view
 * hides. Submit clamps the tax again, sends the request, then closes with a notice on success or
 * shows a modal when the outgoing-relation limit is hit.
 */
using UnityEngine;

public class UICreateBlackmailingView : MonoBehaviour
{
    public long AllianceId;

    public UILabel DescriptionLabel;

    public UIInput MessageInput;

    public UIInput TaxInput;

    private void Start()
    {
        TaxInput.value = "1";
        MessageInput.value = string.Empty;
        // 20 is passed to the description text and matches the upper tax limit enforced in
        // OnTaxInput.
        DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.create_description", 20);
    }

    private void OnViewHide()
    {
        TaxInput.value = "1";
        MessageInput.value = string.Empty;
    }

    public void OnTaxInput()
    {
        // Non-numeric text falls back to the minimum. Valid values are clamped to 1..20.
        int num;
        // Text that does not parse as a number counts as 0 and so becomes "1". Example: "35"
        // becomes "20".
        if (!int.TryParse(TaxInput.value, out num))
        {
            num = 0;
        }
        if (num < 1)
        {
            TaxInput.value = "1";
        }
        else if (num > 20)
        {
            TaxInput.value = "20";
        }
    }

    public void Submit()
    {
        // Clamping first guarantees the text parses, so Convert.ToInt32 does not throw.
        OnTaxInput();
        UIView view = GetComponent<UIView>();
        CALTAVIA.Network.Requests.AbstractRequest r = UIViewManager.Instance.WatchRequest(GameApi.Instance.BlackmailingCreate(AllianceId,
            System.Convert.ToInt32(TaxInput.value), MessageInput.value), null);
        r.OnFinished += delegate(bool success)
        {
            if (success)
            {
                view.Hide();
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.blkml.create_confirm"));
            }
            else if ((r.Error != null) && r.Error.Contains("MAX_OUTGOING_RELATIONS_exceeded"))
            {
                UIViewManager.Instance.ShowModal(GarnetecLocalization.GetFormattedValue("ui.blkml.create_error_title"),
                    GarnetecLocalization.GetFormattedValue("ui.blkml.create_error_message", 20), false, null, NGUIText.Alignment.Center);
            }
        };
    }
}
