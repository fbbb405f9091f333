// Stand-in for NGUI's input side: UICamera, UIButtonColor/UIButton, UIEventTrigger (with the studio's
// BlockRelease switches), UIInput, UIPopupList, UIProgressBar, UISlider, UIScrollView,
// UICenterOnChild and UITextList, as plain state without rendering.
// Stand-in entry point (no such member in NGUI): UICamera.Tap(go) delivers a touch to go as NGUI
// does (OnPress(true), OnSelect, OnPress(false), OnClick by SendMessage, hoveredObject = go meanwhile)
// and returns false when go is inactive, its collider is off or its UIButton is disabled; a touch on an
// object outside the UI Root falls through NGUI (hoveredObject = fallThrough) to the engine's
// OnMouseDown/OnMouseUp/OnMouseUpAsButton;
// the keyboard's return key is UIInput.Submit() (runs onSubmit with UIInput.current set); a finger's
// drag is UIScrollView.Drag(delta) (moves the content, kept within the panel's view).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject fallThrough;
    public static Vector3 lastWorldPosition;

    private static GameObject mHover;
    private static GameObject mSelected;

    public static GameObject hoveredObject
    {
        get { return mHover != null ? mHover : fallThrough; }
        set { mHover = value; }
    }

    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            if (mSelected != null) mSelected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            mSelected = value;
            if (mSelected != null) mSelected.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static bool Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        var col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;
        var button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        var before = mHover;
        if (go.GetComponentInParent<UIRoot>() == null)
        {
            mHover = null;
            try
            {
                go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                if (go != null) go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (go != null) go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
            finally
            {
                mHover = before;
            }
            return true;
        }
        mHover = go;
        lastWorldPosition = go.transform.position;
        try
        {
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            selectedObject = go;
            if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            mHover = before;
        }
        return true;
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    protected State mState = State.Normal;

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
        SendMessage("OnButtonStateSet", state, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get
        {
            if (!enabled || mState == State.Disabled) return false;
            var col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            var col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;
    public static bool BlockReleaseEvent;
    public static bool BlockRelease;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnPress(bool pressed)
    {
        if (!pressed && BlockReleaseEvent)
        {
            BlockReleaseEvent = false;
            return;
        }
        Run(pressed ? onPress : onRelease);
    }

    private void OnClick()
    {
        if (BlockRelease)
        {
            BlockRelease = false;
            return;
        }
        Run(onClick);
    }

    private void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    private string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            Run(onChange);
        }
    }

    public string text { get { return value; } set { this.value = value; } }

    public void Submit()
    {
        Run(onSubmit);
    }

    private void Run(List<EventDelegate> list)
    {
        var before = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = before;
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public Color backgroundColor = Color.white;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mSelectedItem;

    public void AddItem(string text, object data = null)
    {
        items.Add(text);
        itemData.Add(data);
    }

    public object data
    {
        get
        {
            int index = items.IndexOf(mSelectedItem);
            return index >= 0 && index < itemData.Count ? itemData[index] : null;
        }
    }

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            var before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    /// <summary>
    /// Nothing in this stub ever calls onDragFinished. NGUI calls it when a drag on the bar or
    /// slider ends.
    /// </summary>
    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mValue == value) return;
            mValue = value;
            var before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount;

    private float mOffset;

    public void ResetPosition() { SetDragAmount(0f, 0f, false); }

    /// <summary>
    /// Only y moves the content, and only vertically, while updateScrollbars is ignored. NGUI's
    /// SetDragAmount places the content on both axes.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        MoveTo(dragAmount.y * Range());
    }

    // Stand-in call for a finger's vertical drag by delta (upwards positive): the content follows
    // the finger, kept within the panel's view, and a list brings its later rows in.
    public void Drag(float delta)
    {
        float range = Range();
        MoveTo(Mathf.Clamp(mOffset + delta, 0f, range));
        dragAmount = new Vector2(dragAmount.x, range > 0f ? mOffset / range : 0f);
    }

    private float Range()
    {
        UIPanel panel = GetComponent<UIPanel>();
        float view = panel != null && panel.baseClipRegion.w > 0f ? panel.baseClipRegion.w : Screen.height;
        return Mathf.Max(0f, NGUIBounds.Of(transform, transform).height - view);
    }

    private void MoveTo(float offset)
    {
        transform.localPosition += new Vector3(0f, offset - mOffset, 0f);
        mOffset = offset;
    }

    /// <summary>
    /// Only dragAmount changes here and the content stays where it is, whereas in NGUI the wheel
    /// delta moves the scroll view.
    /// </summary>
    public void Scroll(float delta)
    {
        dragAmount = new Vector2(dragAmount.x, Mathf.Clamp01(dragAmount.y - delta));
    }

    /// <summary>
    /// These three are empty here. NGUI recalculates the content bounds, repositions the content
    /// and updates the scrollbars in them.
    /// </summary>
    public void InvalidateBounds() { }

    public void UpdatePosition() { }

    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public GameObject centeredObject { get; private set; }

    /// <summary>
    /// Nothing is moved here. NGUI springs the scroll view until target sits at the panel's center,
    /// then calls onCenter.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

public class UITextList : MonoBehaviour
{
    public int paragraphHistory = 100;
    public List<string> paragraphs = new List<string>();

    public float scrollValue { get; set; }

    public void Add(string text)
    {
        paragraphs.Add(text);
        if (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
    }
}
