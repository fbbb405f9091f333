/*
 * Holds the dialog manager's scene references, a lookup of dialog definitions by trigger type and
 * static close callbacks; its constructor fills Definitions with a fixed run of story dialogs.
 */
#pragma warning disable 168

using System.Collections.Generic;
using UnityEngine;

public partial class UIDialogManager : MonoBehaviour
{
    public UIDialogManager.UIRootDialogDefinition[] Definitions;
    public UIView RenamePlayer;
    public GameObject ArrowPrefab;
    public GameObject DialogPrefab;
    public UIViewManager ViewManager;
    /// <summary>
    /// Groups dialog definitions by trigger type, so one lookup yields every definition for a
    /// trigger.
    /// </summary>
    private Dictionary<UIDialogManager.UIDialogTriggerType, List<UIDialogManager.UIDialogDefinition>> ByTriggerType;
    private bool CheckTiles;
    public bool _TutorialEnabled;
    private static UIDialogManager.UISubDialogDefinition.Handler StoryDialogOnDisable;
    private static System.Action<bool> SpecialPresentClosed;
    private static System.Action<bool> FirstTutorialClosed;
    private static System.Action<bool> FourthTutorialClosed;
    private static System.Action<bool> SixthTutorialClosed;
    private static System.Action<bool> ResearchLabPointerDialogClosed;
    private static System.Action<bool> SkipInstantPointerDialogClosed;

    public UIDialogManager()
    {
        // Fixed at 22 entries.
        UIRootDialogDefinition[] definitions = new UIRootDialogDefinition[22];
        for (int i = 0; i < definitions.Length; i++)
        {
            // Numbering is one-based, so index 0 holds story 1 and index 21 holds story 22.
            definitions[i] = CreatePveStory(i + 1);
        }
        Definitions = definitions;
    }
}
