/*
 * Binds a checkbox to one terms entry. The checkbox mirrors GameApi's accepted state on Start and
 * whenever that entry changes. User input on the Analytics entry sends an accept request, and a
 * change of Analytics to FALSE also shows an opt-out success modal.
 */
using CALTAVIA.Network.Objects;

public class UITogglePrivacySettings : UnityEngine.MonoBehaviour
{
    public UICheckbox Checkbox;
    public TermsData.TermsType Terms;
    void Start()
    {
        GameApi.Instance.OnTermsUpdated += InstanceOnOnTermsUpdated;
        Checkbox.OnValueChangedByInput += HandleValueChanged;
        UpdateState();
    }

    /// <summary>
    /// Only the Analytics entry sends a request; for any other terms type, input changes just the
    /// checkbox.
    /// </summary>
    void HandleValueChanged(bool isChecked)
    {
        if (Terms == TermsData.TermsType.Analytics)
        {
            UIViewManager.Instance.WatchRequest(GameApi.Instance.AcceptTermsAnalytics(isChecked), null);
        }
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnTermsUpdated -= InstanceOnOnTermsUpdated;
        Checkbox.OnValueChangedByInput -= HandleValueChanged;
    }

    /// <summary>
    /// Ignores events for any other terms key.
    /// </summary>
    void InstanceOnOnTermsUpdated(TermsData.TermsType key, TermsData.State value, TermsData.State oldValue)
    {
        if (Terms == key)
        {
            UnityEngine.Debug.Log("Observed terms changed: " + key + " -> " + value);

            if (Terms == TermsData.TermsType.Analytics && value == TermsData.State.FALSE)
            {
                UIViewManager.Instance.ShowModal("privacy.title", "privacy.additional_opt_out_success", true);
            }

            UpdateState();
        }
    }

    private void UpdateState()
    {
        if (GameApi.Instance.Terms.IsAccepted(Terms))
            Checkbox.SetChecked();
        else
            Checkbox.SetUnchecked();
    }
}
