/*
 * Sends quest requests and mirrors two quest packages, one for the player and one for the
 * alliance. A QuestPackage message replaces a package's contents. Status and completion messages
 * are applied only when their Expires value equals the stored package's Expires, so Expires
 * identifies which package a message belongs to.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	public RefreshQuests RefreshQuests(string overrideItem = null)
	{
		return Client.Send(new RefreshQuests(overrideItem));
	}
	
	public StartQuest StartQuest(QuestType type, int index)
	{
		return Client.Send(new StartQuest(type, index));
	}
	
	public ClaimQuest ClaimQuest(QuestType type, int index)
	{
		return Client.Send(new ClaimQuest(type, index));
	}
	
	
	public QuestPackage PlayerQuests {
		get;
		private set;
	}
	
	public QuestPackage AllianceQuests {
		get;
		private set;
	}
	
	public event QuestPackageHandle OnQuestPackage;
	public event QuestStatusHandle OnQuestStatusUpdate;
	public event QuestCompleteHandle OnQuestComplete;
	
	private void StartFeatureQuests()
	{
		// Both packages start flagged as Updating, with Expires 0 and no quests, until the first
		// QuestPackage message for that type clears the flag.
		PlayerQuests = new QuestPackage{ Expires = 0, Updating = true, Quests = new PlayerQuest[0] };
		AllianceQuests = new QuestPackage{ Expires = 0, Updating = true, Quests = new PlayerQuest[0] };
		
		CALTAVIA.Network.Messages.QuestPackage.OnEvent += data => {
			QuestPackage package;
			// Any type other than PlayerQuests is routed to the alliance package.
			if(data.Data.Type == QuestType.PlayerQuests) {
				package = PlayerQuests;
			} else {
				package = AllianceQuests;
			}
			
			package.Expires = data.Data.Expires;
			package.Quests = data.Data.Quests;
			package.Updating = false;
			
			if(OnQuestPackage != null)
			{
				OnQuestPackage(data.Data.Type, package);
			}
		};
		
		QuestStatusUpdate.OnEvent += data => {
			QuestPackage package;
			if(data.Data.Type == QuestType.PlayerQuests) {
				package = PlayerQuests;
			} else {
				package = AllianceQuests;
			}
			
			// A message for a different package is dropped; for example, if the stored package has
			// Expires 1000, an update carrying 900 is ignored.
			if(package.Expires == data.Data.Expires)
			{
				PlayerQuest quest = null;
				// A negative index refers to no single quest, so listeners receive a null quest;
				// otherwise the index is used directly and must lie within package.Quests.
				if(data.Data.Index >= 0) {
					quest = package.Quests[data.Data.Index];
					quest.Task = data.Data.Task;
					quest.Status = data.Data.Status;
				}
				
				if(OnQuestStatusUpdate != null)
				{
					OnQuestStatusUpdate(data.Data.Type, data.Data.Index, quest);
				}
			}
		};
		
		QuestComplete.OnEvent += data => {
			QuestPackage package;
			
			if(data.Data.Type == QuestType.PlayerQuests) {
				package = PlayerQuests;
			} else {
				package = AllianceQuests;
			}
			
			// A completion changes no stored quest; it only forwards the rewards to listeners.
			if(package.Expires == data.Data.Expires)
			{
				if(OnQuestComplete != null)
				{
					OnQuestComplete(data.Data.Type, data.Data.Index, data.Data.Rewards);
				}
			}
		};
	}
}
