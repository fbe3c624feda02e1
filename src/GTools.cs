/*
 * Static helpers shared by the game: finding or creating Unity objects by name, NGUI show and hide
 * animations built as DOTween sequences, XML text reads that fall back to an empty string, random
 * roll force and torque, and Unix time. The animation helpers set start values at once and then
 * append or join tweens, so the returned sequence plays from that state.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Xml;

public static class GTools 
{

    /// <summary>
    /// Color is a struct, so the argument is a copy and the changed copy is returned.
    /// </summary>
    public static Color SetColorA(Color c, float a) 
    {
        c.a = a;
        return c;
    }

    public static void StartButton(Button btn) {
        btn.image.color = SetColorA (btn.image.color, 0f);
        btn.enabled = false;
    }
    /// <summary>
    /// Returns the text after the last slash, so "Dice/Red" gives "Red"; a path without a slash is
    /// returned whole.
    /// </summary>
    public static string PathToName(string prefabPath) {
        int last = prefabPath.LastIndexOf ('/');
        if (0 > last) {
            return prefabPath;
        }
        return prefabPath.Substring (last + 1);
    }

    /// <summary>
    /// Reuses an active scene object named like the prefab's file; otherwise it loads and
    /// instantiates the prefab and renames it without the "(Clone)" suffix, so later calls find it.
    /// </summary>
    public static GameObject SingletonInstantiate(string prefabPath) {
        GameObject inst = null;
        string name = PathToName (prefabPath);
        inst = GameObject.Find (name);
        if (null != inst) {
            return inst;
        }

        GameObject o = Resources.Load<GameObject> (prefabPath);
        inst = GameObject.Instantiate (o);
        inst.name = name;
        return inst;
    }



    #region method name
    public static string MethodName<T>(Action<T> del) {
        return del.Method.Name;
    }
    public static string MethodName(Action del) {
        return del.Method.Name;
    }
    public static string MethodName<T, R>(Func<T, R> del) {
        return del.Method.Name;
    }

    /// <summary>
    /// Projects a 3D world point to the screen with the main camera, then back to world space with
    /// the NGUI UI camera, with z zeroed before the second step.
    /// </summary>
    public static Vector3 D3WorldToUIWorld (Vector3 position) {
        var screenPosition = Camera.main.WorldToScreenPoint (position);
        screenPosition.z = 0f;
        screenPosition = UICamera.mainCamera.ScreenToWorldPoint (screenPosition);

        return screenPosition;
    }

    #endregion

    #region DOTween
    /// <summary>
    /// The reference is passed by ref, so the caller's field is cleared as well as the sequence
    /// being killed.
    /// </summary>
    public static void KillTweener(ref Sequence sequence) {
        if (null != sequence) {
            sequence.Kill ();
        }
        sequence = null;
    }

    public static void KillTweener(ref Tweener tweener) {
        if (null != tweener) {
            tweener.Kill ();
        }
        tweener = null;
    }

    /// <summary>
    /// Each callback first gets its start value and is then tweened: alpha from 0.01 to 1 over 0.6
    /// s with an overshooting ease, and the two scales joined alongside it, from 1.5 to 1 and from
    /// 0.01 to 1 over 0.25 s. A null callback adds no tween.
    /// </summary>
    public static Sequence ViewAction(float interval, Action<float> wa, Action<float> ws, Action<float> ls) {
        Sequence seq = DOTween.Sequence ();
        if (0 < interval) {
            seq.AppendInterval (interval);
        }

        float baseScale = 1.5f;
        if (null != wa) {
            wa (0.01f);
            seq.Append (DOTween.To (alpha => {
                wa (alpha);
            }, 0.01f, 1f, 0.6f).SetEase (Ease.OutBack));
        }
        if (null != ws) {
            ws (baseScale);
            seq.Join (DOTween.To (scale => {
                ws (scale);
            }, baseScale, 1f, 0.25f));
        }
        if (null != ls) {
            ls (0.01f);
            seq.Join (DOTween.To (scale => {
                ls (scale);
            }, 0.01f, 1f, 0.25f));
        }
        return seq;
    }

    //=== 윗화면 에니메이션
    public static Sequence ViewingActionWithWidget(float interval, UIWidget w, UILabel l = null) {
        Sequence seq = ViewAction (interval, (alpha) => {
            w.alpha = alpha;
        }, (scale) => {
            w.transform.localScale = Vector3.one * scale;
        }, (l == null) ? null : (Action<float>)((scale) => {
            l.transform.localScale = Vector3.one * scale;
        }));
        return seq;
    }

    //=== 윗화면 에니메이션
    public static Sequence ViewingActionWithPanel(float interval, UIPanel p, UIGrid grid) {
        Sequence seq = ViewAction (interval, (alpha) => {
            p.alpha = alpha;
        }, (scale) => {
            p.transform.localScale = Vector3.one * scale;
        }, (scale) => {
            grid.transform.localScale = Vector3.one * scale;
        });
        return seq;
    }

    /// <summary>
    /// After the optional delay the widget is activated; alpha then falls from 1 to 0.01 over 0.6 s
    /// while the widget scales from 1 to 1.5 and the label shrinks from 1 to 0.01 over 0.25 s.
    /// </summary>
    public static Sequence ClosingActionWithWidget(float interval, UIWidget w, UILabel l) {
        Sequence seq = DOTween.Sequence ();
        if (0f < interval) {
            seq.AppendInterval (interval);
        }

        float baseScale = 1.5f;
        w.alpha = 1f;
        w.transform.localScale = Vector3.one * baseScale;

        if (null != l) {
            l.transform.localScale = Vector3.one * 0.01f;
        }


        seq.AppendCallback (()=>{
            NGUITools.SetActive(w.gameObject, true);
        });

        seq.Append (DOTween.To (alpha => {
            w.alpha = alpha;
        }, 1f, 0.01f, 0.6f).SetEase (Ease.OutBack));
        seq.Join (DOTween.To (scale => {
            w.transform.localScale = Vector3.one * scale;
        }, 1f, baseScale, 0.25f));
        if (null != l) {
            seq.Join (DOTween.To (scale => {
                l.transform.localScale = Vector3.one * scale;
            }, 1f, 0.01f, 0.25f));
        }

        return seq;
    }
    #endregion DOTween

    public static T GetComponentInChildren<T>(GameObject go) where T : MonoBehaviour {
        // Inactive children are searched too; with no match, indexing the empty array throws.
        return go.GetComponentsInChildren<T> (true) [0];
    }

    /// <summary>
    /// Looks the component up only while the cached reference is null, and stores it in the
    /// caller's field.
    /// </summary>
    public static T LateGetComponent<T>(GameObject go, ref T c) where T : MonoBehaviour {
        if (null == c) {
            c = GetComponentInChildren<T> (go);
        }
        return c;
    }

    /// <summary>
    /// Returns the text of the first child element named key, or an empty string when the node, the
    /// key or the element is missing.
    /// </summary>
    public static string TryInnerText(XmlNode xn, string key) {
        if (null == xn) {
            return string.Empty;
        }
        if (string.IsNullOrEmpty (key)) {
            return string.Empty;
        }
        XmlElement element = xn [key];
        if (null == element) {
            return string.Empty;
        }
        return element.InnerText;
    }

    public static string InnerText(XmlNode xn, string key) {
        return TryInnerText (xn, key);
    }

    private static DateTime epochUnixUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);     // It's probably worth caching these epoch references

    public static Vector3 RandomForce() {

        // x and z fall between -0.5 and 0.5 with y at 1, then the vector is normalized and y is
        // replaced by 8 to 12; e.g. (0.3, 1, -0.2) becomes about (0.28, 0.94, -0.19), then (0.28,
        // 10, -0.19) for a y of 10.
        Vector3 force = new Vector3 ((UnityEngine.Random.value - 0.5f) * 1f, 1, UnityEngine.Random.value - 0.5f);
        force = force.normalized;
        force.y = UnityEngine.Random.Range (8f, 12f);

        return force;
    }

    public static Vector3 RandomTorque() {
        return UnityEngine.Random.rotation.eulerAngles;
    }

    public static T GetChildrenComponentByName<T>(Transform transform, string name) where T: MonoBehaviour {
        Transform tr = transform.FindChild (name);
        if (null == tr) {
            return null;
        }
        return tr.GetComponent<T> ();
    }

    public static long GetUnixTimeStampUtc() {
        // Whole seconds since the Unix epoch in UTC, because the cast drops the fraction.
        return (long)(DateTime.UtcNow.Subtract(epochUnixUtc).TotalSeconds);
    }
}
