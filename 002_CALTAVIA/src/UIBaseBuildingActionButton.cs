/*
 * Button handler that opens the recruitment list view.
 */
using UnityEngine;

public class UIBaseBuildingActionButton : MonoBehaviour
{
	public void ShowRecruitmentView()
	{
		UIViewManager.Instance.ShowRecruitmentList();
	}
}
