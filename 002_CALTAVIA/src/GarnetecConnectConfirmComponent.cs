/*
 * Shows a titled message panel with up to two buttons, hiding any button whose label text is null
 * or empty. OK pops the panel with false and Cancel with true, so the parent UISelectLoginProvider
 * can tell which was chosen.
 */
using UnityEngine;

public class GarnetecConnectConfirmComponent : MonoBehaviour
{
    public UIButton CancelButton;

    public UIButton OkButton;

    public UILabel TitleLabel;

    public UILabel BodyLabel;

    public void Init(string title, string body, string okText, string cancelText)
    {
        // A null title becomes empty; any other title is shown in upper case, as are the button
        // labels.
        TitleLabel.text = (title != null) ? title.ToUpper() : string.Empty;

        BodyLabel.text = body;

        if (!string.IsNullOrEmpty(okText))
        {
            OkButton.gameObject.SetActive(true);
            // The true argument searches inactive children too, so the label is found even if it
            // starts disabled.
            OkButton.gameObject.GetComponentInChildren<UILabel>(true).text = okText.ToUpper();
        }
        else
        {
            OkButton.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(cancelText))
        {
            CancelButton.gameObject.SetActive(true);
            CancelButton.gameObject.GetComponentInChildren<UILabel>(true).text = cancelText.ToUpper();
        }
        else
        {
            CancelButton.gameObject.SetActive(false);
        }
    }

    public void OnOkButton()
    {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, false);
    }

    public void OnCancelButton()
    {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, true);
    }
}
