/*
 * Displays one quest row in a mission list, with a rarity colour, a status text, an action button
 * and an expandable reward list. Initialize sets the quest list type and index and applies the
 * quest through SetState; a negative index turns the row into a claim-all entry. Update
 * re-evaluates the button and the remaining-time text each frame from the matching player task.
 * ClickButton claims or starts the quest, and Toggle resizes the row to show or hide its rewards.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIMissionEntry : MonoBehaviour
{
	public UILabel MissionLabel;

	public UISprite RaritySprite;

	public UISprite VipSprite;

	public Color[] RarityColors;

	public UIButton Button;

	public UILabel DurationLabel;

	public int Index { get; private set; }

	public QuestStatusType Status;

	public UISprite IconCollapse;

	public GameObject RewardPrefab;

	public UITable RewardTable;

	public int RewardEntryHeight;

	private UIWidget Widget;

	private bool Opened;

	/// <summary>
	/// Height read in Start; Toggle builds the expanded height from it.
	/// </summary>
	private int DefaultHeight;

	private QuestType Type;

	private PlayerQuest CurrentQuest;

	void Start () {
		Widget = GetComponent<UIWidget>();
		DefaultHeight = Widget.height;
		GameApi.Instance.OnQuestStatusUpdate += OnQuestStatusUpdate;
	}

	/// <summary>
	/// Returns null when no task of the list's type exists, which makes Update enable the button.
	/// </summary>
	private PlayerTask GetTask() {
		var taskName = "QuestPlayerQuests";
		if(Type == QuestType.AllianceQuests) {
			taskName = "QuestAllianceQuests";
		}

		return GameApi.Instance.GetTaskWithType(taskName);
	}

	private void OnQuestStatusUpdate(QuestType type, int index, PlayerQuest quest)
	{
		// Only updates for this row's list and index refresh it.
		if(type == Type && index == Index)
		{
			SetState(CurrentQuest);
		}
	}

	void Update () {
		// When a task exists, the button is enabled only for a completed quest or for a quest that
		// is not running and can be skipped. When no task exists, it is always enabled.
		if(GetTask() != null) {
			if(CurrentQuest.Status == QuestStatusType.COMPLETED) {
				Button.isEnabled = true;
			} else if(CurrentQuest.Status != QuestStatusType.RUNNING && Skippable()) {
				Button.isEnabled = true;
			} else {
				Button.isEnabled = false;
			}
		} else {
			Button.isEnabled = true;
		}

		if(gameObject.activeInHierarchy && Status == QuestStatusType.RUNNING && GetTask() != null) {
			DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_running") + NumberFormatter.Duration(GetTask().GetRemainingSeconds(), false, false);
		}
	}

	void SetState(PlayerQuest quest)
	{
		Status = quest.Status;
		CurrentQuest = quest;

		if(quest.Status == QuestStatusType.RUNNING)
		{
			if(GetTask() != null) {
				DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_running") + NumberFormatter.Duration(GetTask().GetRemainingSeconds(), false, false);
			} else {
				DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_running");
			}

		}
		else if(quest.Status == QuestStatusType.COMPLETED)
		{
			Button.isEnabled = true;
			DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_claimable");
		}
		else if(quest.Status == QuestStatusType.READY)
		{
			Button.isEnabled = true;
			DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_start", quest.Duration);
		}
		else if(quest.Status == QuestStatusType.CLAIMED)
		{
		}

		// Applied after the status branches, so a skippable quest always shows the skippable text
		// and an enabled button.
		if(Skippable()) {
			DurationLabel.text = GarnetecLocalization.GetFormattedValue("ui.quest_skippable");
			Button.isEnabled = true;
		}
	}

	/// <summary>
	/// True when the skip-limit modifier for the row's list, truncated to int, is above 0; for
	/// example, 0.9 truncates to 0 and gives false.
	/// </summary>
	private bool Skippable() {
		var skipLimit = 0;
		if (Type == QuestType.AllianceQuests)
		{
			skipLimit = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.allianceQuestTimeSkipLimit);
		}
		else
		{
			skipLimit = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.playerQuestTimeSkipLimit);
		}

		if(skipLimit > 0) {
			return true;
		}

		return false;
	}

	private Color GetColorByRarity(QuestRarityType rarity)
	{
		// RarityColors needs an entry for every rarity value, or this index throws.
		return RarityColors[(int)rarity];
	}

	public void Initialize(PlayerQuest quest, QuestType type, int index)
	{
		Type = type;
		Index = index;

		if(index >= 0)
		{
			MissionLabel.text = GarnetecLocalization.GetFormattedValue("mission." + quest.Rarity.ToString());
			RaritySprite.color = GetColorByRarity(quest.Rarity);
			RaritySprite.gameObject.SetActive(true);
			VipSprite.gameObject.SetActive(false);
		}
		else
		{
			MissionLabel.text = GarnetecLocalization.GetFormattedValue("mission.claimAll");
			RaritySprite.gameObject.SetActive(false);
			VipSprite.gameObject.SetActive(true);
		}

		SetState(quest);
	}

	public void ClickButton()
	{
		// Claiming also covers skippable quests, whatever their status; only ready, non-skippable
		// quests are started.
		if(Status == QuestStatusType.COMPLETED || Skippable()) {
			UIViewManager.Instance.WatchRequest(GameApi.Instance.ClaimQuest(Type, Index), null).OnFinished += delegate(bool success)
			{
			};
		}
		else if(Status == QuestStatusType.READY) {
			GameApi.Instance.StartQuest(Type, Index);
			Button.isEnabled = false;
		}
	}

	public void Toggle() {
		if (Opened == false) {
			IconCollapse.flip = UIBasicSprite.Flip.Vertically;

			// A default height of 80, three rewards and a RewardEntryHeight of 40 give 200.
			// Rewards that fail to convert still add to the height.
			var toResize = DefaultHeight + CurrentQuest.Rewards.Length * RewardEntryHeight;
			Widget.SetDimensions(Widget.width, toResize);

			RewardTable.gameObject.SetActive(true);

			DisableLogging.Logger.Log("Reward count:" + CurrentQuest.Rewards.Length);
			foreach (RewardData r in CurrentQuest.Rewards) {
			    RewardItem item = UIRewardConverter.Convert(r);
				if (item != null) {
				    // The reward prefab must have the name label as child 0 and the icon sprite as
				    // child 1.
				    Transform t = RewardTable.AddChildPrefab<UISprite>(RewardPrefab).transform;
				    t.GetChild(0).GetComponent<UILabel>().text = item.LocalizedName(true, false);
				    t.GetChild(1).GetComponent<UISprite>().spriteName = item.SpriteName;
				} else {
					Debug.LogWarningFormat("could not convert item {0}.{1}:{2}", r.Type, r.Key, r.Value);
				}
			}

			Opened = true;
		} else {
			IconCollapse.flip = UIBasicSprite.Flip.Nothing;
			Widget.SetDimensions(Widget.width, DefaultHeight);
			RewardTable.ClearContent();
			RewardTable.gameObject.SetActive(false);
			Opened = false;
		}

		// Tells the parent table to lay out its rows again so the siblings move with the new
		// height.
		gameObject.transform.parent.GetComponent<UITable>().repositionNow = true;
	}

	void OnDestroy() {
		GameApi.Instance.OnQuestStatusUpdate -= OnQuestStatusUpdate;
	}
}
