/*
 * Keeps its children shown while any watched request runs: the first Watch turns them on and the
 * last finish turns them off, so two overlapping requests keep them shown until both end.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIWatchRequest : MonoBehaviour
{
    int WatchedRequests;

    public AbstractRequest Watch(AbstractRequest request)
    {
        if(WatchedRequests++ == 0)
        {
            SetChildrenActive(true);
        }

        request.watch().OnFinished += (success) =>
        {
            if(--WatchedRequests == 0)
            {
                SetChildrenActive(false);
            }
        };

        return request;
    }

    void SetChildrenActive(bool active)
    {
        // The search includes inactive children and this object itself, which is skipped so the
        // component stays active.
        foreach(Transform t in GetComponentsInChildren<Transform>(true))
        {
            if(t != transform)
            {
                t.gameObject.SetActive(active);
            }
        }
    }
}
