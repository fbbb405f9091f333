using DisableLogging;
using UnityEngine;

public class UIVipLevelLabel : MonoBehaviour
{
    UILabel Label;
    int Level;

    // Use this for initialization
    void Start()
    {
        // Setting -1 forces the first Update to write the label, since a real VIP level is not
        // negative.
        Level = -1;
        Label = GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Level != GameApi.Instance.VipLevel)
        {
            Level = GameApi.Instance.VipLevel;
            Label.text = Level.ToString();
        }
    }
}
