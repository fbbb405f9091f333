/*
 * Runs delegate lists set in the inspector when OnViewShow or OnViewHide is invoked on this
 * object, and skips any list that is null or empty.
 */
using System.Collections.Generic;

public class UIViewEventDelegate : UnityEngine.MonoBehaviour
{
    public List<EventDelegate> onViewHide = new List<EventDelegate>();
    public List<EventDelegate> onViewShow = new List<EventDelegate>();

    private void OnViewHide()
    {
        if (onViewHide != null && onViewHide.Count > 0)
            EventDelegate.Execute(onViewHide);
    }

    private void OnViewShow()
    {
        if (onViewShow != null && onViewShow.Count > 0)
            EventDelegate.Execute(onViewShow);
    }
}
