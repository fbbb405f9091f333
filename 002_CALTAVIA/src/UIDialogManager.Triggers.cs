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
	
	public class UIDialogTaskTrigger : UIDialogTrigger {
		public bool ShouldApply;
		public string TaskType;
		public System.Predicate<CALTAVIA.Network.Objects.PlayerTask> Predicate;
		
		/// <summary>
		/// Task changes are rechecked under the trigger type TaskTrigger routes them to: Research
		/// and HireUnits tasks under their own types, every other task under BUILDING.
		/// </summary>
		public override UIDialogTriggerType TriggerType {
			get {
				switch(TaskType) {
				case "Research":
					return UIDialogTriggerType.RESEARCH;
				case "HireUnits":
					return UIDialogTriggerType.UNIT_COUNT;
				default:
					return UIDialogTriggerType.BUILDING;
				}
			}
		}
		
		/// <summary>
		/// True when a task of TaskType matches Predicate (no Predicate matches any) and ShouldApply
		/// is true. With no such task, the result is !ShouldApply.
		/// </summary>
		public override bool Applies(GameApi api) {
			foreach(var task in api.Tasks.Values) {
				if(task.Type == TaskType && (Predicate == null || Predicate(task))) {
					return ShouldApply;
				}
			}
			return !ShouldApply;
		}
	}
}
