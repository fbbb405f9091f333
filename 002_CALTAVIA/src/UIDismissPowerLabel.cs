using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

/// <summary>
/// This class shows how much power the user will lose by dismissing units
/// </summary>
public class UIDismissPowerLabel : MonoBehaviour
{
    public UIRecruitSoldiers RecruitView;
    public UILabeledSlider DismissSlider;
    private UILabel Label;

    void Start()
    {
        Label = GetComponent<UILabel>();
    }

    void Update()
    {
        // Shown negative, as power lost. The -1L is the last factor, so the slider value times
        // unit power is multiplied before it widens to long. Example: 10 units of power 25 show as
        // -250.
        long power = DismissSlider.Value*RecruitView.Unit.Power*-1L;
        Label.text = NumberFormatter.Number(power);
    }
}
