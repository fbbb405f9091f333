using UnityEngine;

public partial class UIDialogManager : MonoBehaviour {
	
	public enum UIDialogTriggerType {
		DIALOG,
		STORY,
		BUILDING,
		UNIT_COUNT,
		UIVIEW_VISIBLE,
		UITAB_VISIBLE,
		WORDVIEW_VISIBLE,
		ACM_VISIBLE,
		RESEARCH,
		ACHIEVEMENTS,
		ITEMS,
		TILE_VISIBLE,
		TROOPS,
		PLAYERNAME,
		SPECIAL_PRESENTS,
		LOGIN
	}
	
	public enum UIDialogModifierType {
		EQ,
		GTE,
		GT,
		LT,
		LTE,
		NOT
	}
	
	public partial class UIDialogUIViewVisibilityTrigger {
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.UIVIEW_VISIBLE; } }
		
		/// <summary>
		/// Without a ViewName, passes while no view is shown. With one, passes while that view is
		/// shown and SubCondition, if set, holds for it.
		/// </summary>
		public override bool Applies(GameApi api) {
			if(string.IsNullOrEmpty(ViewName)) {
				return UIView.ActiveViewCount == 0;
			}
			UIView view = UIView.ActiveViewForName(ViewName);
			return view != null && (SubCondition == null || SubCondition(view));
		}
	}
}
