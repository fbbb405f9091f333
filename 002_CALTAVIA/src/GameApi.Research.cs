/*
 * Keeps research levels keyed by research name. Login replaces the whole dictionary, and each
 * ResearchComplete reward sets a single entry. Both paths raise OnApiPropertyChanged for research,
 * and completions also raise OnResearchLevel.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	public StartResearch StartResearch(string key, bool instantly = false)
	{
		return Client.Send(new StartResearch(key, instantly));
	}
	
	public event ResearchHandler OnResearchLevel;
	
	public Dictionary<string, int> Research {
		get;
		private set;
	}
	

	private void StartFeatureResearch()
	{
		Research = new Dictionary<string, int>();
		
		// Full update.
		CALTAVIA.Network.Messages.Login.OnEvent += login => {
			Research = login.Data.Research;
			if(OnApiPropertyChanged != null) {
				OnApiPropertyChanged(ApiPropertyType.research);
			}
		};
		RewardsReceived.OnEvent += data => {
			if(data.Data.Type == "ResearchComplete")
			{
				// Args[0] holds the research key and Args[1] the level; Convert.ToInt32 accepts
				// any numeric boxed type.
				string name = (string)data.Data.Args[0];
				int level = Convert.ToInt32(data.Data.Args[1]);
				
				// The indexer adds a missing key or overwrites its level.
				Research[name] = level;
				
				if(OnApiPropertyChanged != null)
				{
					OnApiPropertyChanged(ApiPropertyType.research);
				}
				
				if(OnResearchLevel != null)
				{
					OnResearchLevel(name, level);
				}
			}
		};
	}
}
