/*
 * Runs the alliance creation form. It enables the create button only while tag and name are long
 * enough, and shows either the form or an error panel depending on alliance membership. It sends
 * the creation request and reacts to its outcome with view changes or localized notifications.
 */
using UnityEngine;

using CALTAVIA.Network.Messages;

public class UICreateAlliance : MonoBehaviour 
{
    public UIInput    Tag;
    public UIInput    NameField;
    public UIInput    Description;
    public UIInput    Motd;
    public UIButton   ButtonCreate;
    public UIJoinModeSwitch   ButtonMode;

    public GameObject CreateObject;
    public GameObject ErrorObject;

    /// <summary>
    /// Checked every frame: the tag needs at least 2 characters and the name at least 4, so "AB"
    /// with "Wolf" enables the button, while "A" or "Wol" disables it.
    /// </summary>
    void Update()
    {
        bool allenabled = true;

        if(Tag.value.Length <= 1)
            allenabled = false;

        if(NameField.value.Length <= 3)
            allenabled = false;

        ButtonCreate.isEnabled = allenabled;
    }

    void OnShowContent()
    {
        ErrorObject.SetActive(GameApi.Instance.IsInAlliance);
        CreateObject.SetActive(!GameApi.Instance.IsInAlliance);
    }

    public void CreateAlliance()
    {
        ButtonCreate.isEnabled = false;

        var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.CreateAlliance(Tag.value, NameField.value, Description.value, Motd.value, ButtonMode.CurrentType), null);
        
        request.OnFinished += (success) => 
        {
            if (success)
            {
                DisableLogging.Logger.Log("Success!");

                // On success the join and detail views close and the alliance view opens before
                // the confirmation modal.
                UIViewManager.Instance.AllianceJoinView.Hide();
                UIViewManager.Instance.AllianceDetailView.Hide();
                UIViewManager.Instance.AllianceView.Show(false);

                UIViewManager.Instance.ShowModal("ui.alliance_created_title", "ui.alliance_created_body", true, null, NGUIText.Alignment.Center);

            }       
            else
            {
                string errorstring = request.Error;

                // An error like "Error: a, b" loses its prefix and becomes two notifications, from
                // ui.error.a and ui.error.b; any other error is used whole as one key.
                if (errorstring.StartsWith("Error: "))
                {
                    errorstring = errorstring.Replace("Error: ", string.Empty);

                    string[] errorstrings = errorstring.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);

                    foreach (var error in errorstrings)
                    {
                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error."+error));
                    }
                }
                else
                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error."+request.Error));
            }
       
        };
    }
}
