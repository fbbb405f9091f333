/*
 * Maps Value onto a sprite fill across unevenly sized VIP steps, giving each step an equal share
 * of the bar. Start builds Steps and writes the step labels, and Update recomputes the fill each
 * frame, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressbarNonLinear : MonoBehaviour
{
    public int Value;
    public int[] Steps;
    public UILabel[] Labels;
    public int LabelStepsIndexOffset;

    private int MaxValue;
    private UISprite Sprite;
    private float StepSize;

    private void Start()
    {
        // Index 0 of the table is skipped, and any inspector value is replaced.
        Steps = new int[GameApi.VipPointsTable.Length - 1];

        for (int i = 0; i < Steps.Length; i++)
            Steps[i] = GameApi.VipPointsTable[i + 1];

        Sprite = GetComponent<UISprite>();

        MaxValue = 0;

        int labelIndex = LabelStepsIndexOffset;

        foreach (int i in Steps)
        {
            MaxValue += i;


            // Out-of-range label indices are skipped, so the offset may be negative.
            if(Labels != null &&  labelIndex <= Labels.Length - 1 && labelIndex >= 0)
            {
                Labels[labelIndex].text = string.Format("({0})", NumberFormatter.Number(i));
            }
            labelIndex++;
        }

        StepSize = 1f / Steps.Length;
    }

    private void Update()
    {        
        int currStepIndex = 0;

        foreach (int i in Steps)
        {
            // Counting steps below Value assumes Steps ascend.
            if (i < Value)
                currStepIndex++;
        }

        if (currStepIndex < Steps.Length)
        {
            int last = 0;

            if (currStepIndex > 0)
                last = Steps[currStepIndex - 1];

            float diff = (Value - last) / (float)(Steps[currStepIndex] - last);
            // Example: Steps {100,300,600} and Value 200 give index 1 and diff 0.5, so the fill is
            // 1/3 + 0.5/3 = 0.5.
            Sprite.fillAmount = currStepIndex / (float)Steps.Length + diff * (1f / Steps.Length);
        }
        else
        {
            // Also reached when Steps is empty.
            Sprite.fillAmount = 1f;
        }
    }
}
