namespace DarkTonic.PoolBoss {
	[System.Serializable]
	public class PoolBossCategory {
		public bool IsEditing;           // internal use to hide controls in App.
		public string CatName = "[Uncategorized]";   // sub category name
		public bool IsExpanded = true;   // internal use to expand/collapse the UI for a sub category.
		public string ProspectiveName = "[Uncategorized]"; // used to modify the name.
	}
}
