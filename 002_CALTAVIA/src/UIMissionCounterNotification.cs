/*
 * Keeps a notification counter equal to the number of completed quests across the alliance and
 * player quest lists. Init counts once and then subscribes. Every quest package or status update
 * triggers a full recount rather than an adjustment, and OnDestroy removes both handlers.
 */
using CALTAVIA.Network.Objects;

public class UIMissionCounterNotification : UICounterNotification
{
	public override void Init()
	{
		CountCompletedQuests();
		GameApi.Instance.OnQuestStatusUpdate += HandleOnQuestStatusUpdate;
		GameApi.Instance.OnQuestPackage += HandleOnQuestPackage;
	}

	private void CountCompletedQuests()
	{
		var count = 0;
		foreach (var quest in GameApi.Instance.AllianceQuests.Quests)
		{
			if (quest.Status == QuestStatusType.COMPLETED)
			{
				count++;
			}
		}
		foreach (var quest in GameApi.Instance.PlayerQuests.Quests)
		{
			if (quest.Status == QuestStatusType.COMPLETED)
			{
				count++;
			}
		}

		DisableLogging.Logger.Log("Set counter to" + count.ToString());
		// Recounting from scratch means repeated events never double-count.
		SetCount(count, string.Empty);
	}

	void HandleOnQuestPackage(CALTAVIA.Network.Objects.QuestType type, GameApi.QuestPackage package)
	{
		CountCompletedQuests();
	}

	void HandleOnQuestStatusUpdate(CALTAVIA.Network.Objects.QuestType type, int index, PlayerQuest playerQuest)
	{
		CountCompletedQuests();
	}

	void OnDestroy()
	{
		GameApi.Instance.OnQuestStatusUpdate -= HandleOnQuestStatusUpdate;
		GameApi.Instance.OnQuestPackage -= HandleOnQuestPackage;
	}
}
