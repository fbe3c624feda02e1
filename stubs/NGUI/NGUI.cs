// Stand-in for NGUI (Tasharen's UI kit): widgets, panels, grid, scroll view, buttons, toggles, sliders, events and NGUITools.
using System.Collections.Generic;
using UnityEngine;

// A callback list entry; prefab event lists are built into these by the prefab loader.
public class EventDelegate
{
    public delegate void Callback();

    private Callback call;

    public EventDelegate(Callback call)
    {
        this.call = call;
    }

    public void Execute()
    {
        if (call != null)
        {
            call();
        }
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // By index, so a callback may add to the list while it runs.
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null)
            {
                list[i].Execute();
            }
        }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // Detaches a GameObject from its parent first, so the parent's children no longer list it.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.SetParent(null, true);
        }
        Object.Destroy(obj);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // The first T on the object itself or on one of its parents.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}

// A rectangle of width x height centred on its transform.
public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;

    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    // The widget's rect corners expressed in another transform's local space, as min / max.
    internal void GetRectIn(Transform space, out Vector3 min, out Vector3 max)
    {
        float hw = width * 0.5f;
        float hh = height * 0.5f;
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for (int i = 0; i < 4; ++i)
        {
            Vector3 local = new Vector3((i & 1) == 0 ? -hw : hw, (i & 2) == 0 ? -hh : hh, 0f);
            Vector3 p = space.InverseTransformPoint(transform.TransformPoint(local));
            if (p.x < min.x) min.x = p.x;
            if (p.y < min.y) min.y = p.y;
            if (p.z < min.z) min.z = p.z;
            if (p.x > max.x) max.x = p.x;
            if (p.y > max.y) max.y = p.y;
            if (p.z > max.z) max.z = p.z;
        }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;

    // True while the rect overlaps the clip region of its panel (always true without clipping).
    public bool isVisible
    {
        get
        {
            // The stub tests only whether the rect overlaps its panel's clip region. NGUI's
            // isVisible also requires the widget to be active and not fully transparent.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel == null || panel.clipping == UIPanel.Clipping.None)
            {
                return true;
            }
            Vector3 min, max;
            GetRectIn(panel.transform, out min, out max);
            Vector4 r = panel.finalClipRegion;
            float hw = r.z * 0.5f;
            float hh = r.w * 0.5f;
            return min.x < r.x + hw && max.x > r.x - hw && min.y < r.y + hh && max.y > r.y - hh;
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public enum Clipping
    {
        None,
        SoftClip,
    }

    public int depth;
    public Clipping clipping = Clipping.None;
    // x, y = centre, z, w = size, in the panel's local space.
    public Vector4 baseClipRegion;

    private float mAlpha = 1f;
    private Vector2 mClipOffset;

    public float alpha
    {
        get { return mAlpha; }
        // The stub stores any value as given, while NGUI's UIPanel clamps alpha to the 0..1 range
        // before keeping it.
        set { mAlpha = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    // The clip region moved by the clip offset.
    internal Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    // Clip region corners in world space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f;
            float x1 = r.x + r.z * 0.5f;
            float y0 = r.y - r.w * 0.5f;
            float y1 = r.y + r.w * 0.5f;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)),
                t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    private void Start()
    {
        Reposition();
    }

    public void AddChild(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        trans.SetParent(transform, false);
        trans.localPosition = Vector3.zero;
        Reposition();
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    // Lays the children out from local (0,0) in child order; z is kept.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            Transform child = list[i];
            float z = child.localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                child.localPosition = new Vector3(i * cellWidth, 0f, z);
            }
            else
            {
                child.localPosition = new Vector3(0f, -i * cellHeight, z);
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public Movement movement = Movement.Horizontal;

    private UIPanel mPanel;
    private bool mHasStart;
    private Vector3 mStartPosition;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    // Bounds of every active widget under the scroll view, in the panel's local space.
    public Bounds bounds
    {
        get
        {
            Transform space = panel != null ? panel.transform : transform;
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(false);
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            for (int i = 0; i < widgets.Length; ++i)
            {
                if (!widgets[i].enabled)
                {
                    continue;
                }
                Vector3 wMin, wMax;
                widgets[i].GetRectIn(space, out wMin, out wMax);
                if (!any)
                {
                    min = wMin;
                    max = wMax;
                    any = true;
                    continue;
                }
                min = Vector3.Min(wMin, min);
                max = Vector3.Max(wMax, max);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    private void Awake()
    {
        RecordStart();
    }

    // The first local position is the content's start, where ResetPosition puts it back.
    private void RecordStart()
    {
        if (!mHasStart)
        {
            mHasStart = true;
            mStartPosition = transform.localPosition;
        }
    }

    /// <summary>
    /// The stub puts the content back at its first recorded local position and zeroes the clip
    /// offset. NGUI's ResetPosition instead recomputes the bounds and sets the drag amount from the
    /// content pivot.
    /// </summary>
    public void ResetPosition()
    {
        RecordStart();
        transform.localPosition = mStartPosition;
        if (panel != null)
        {
            panel.clipOffset = Vector2.zero;
        }
    }

    // Moves the content along the movement axis; the clip offset moves back so the clip stays put in the world.
    public void OnDrag(Vector2 delta)
    {
        RecordStart();
        Vector2 d = movement == Movement.Horizontal ? new Vector2(delta.x, 0f) : new Vector2(0f, delta.y);
        transform.localPosition = transform.localPosition + new Vector3(d.x, d.y, 0f);
        if (panel != null)
        {
            panel.clipOffset = panel.clipOffset - d;
        }
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool startsActive;

    private bool mStarted;
    private bool mIsActive;

    // Before Start the value is only stored (in startsActive); after it a change runs onChange.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
                return;
            }
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            EventDelegate.Execute(onChange);
        }
    }

    private void Start()
    {
        mIsActive = startsActive;
        mStarted = true;
    }

    public void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    // Its width is the drag width; 200 without it.
    public UIWidget foregroundWidget;

    private float mValue = 1f;
    private bool mStarted;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = value < 0f ? 0f : (value > 1f ? 1f : value);
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            if (mStarted)
            {
                EventDelegate.Execute(onChange);
            }
        }
    }

    private void Start()
    {
        mStarted = true;
    }

    public void OnDrag(Vector2 delta)
    {
        float width = foregroundWidget != null ? foregroundWidget.width : 200f;
        if (width > 0f)
        {
            value = mValue + delta.x / width;
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    public void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}

// Sits on the UI camera object beside its Camera.
public class UICamera : MonoBehaviour
{
    public static Camera mainCamera
    {
        get
        {
            UICamera cam = Object.FindObjectOfType<UICamera>();
            return (cam != null && cam.enabled) ? cam.GetComponent<Camera>() : null;
        }
    }
}
