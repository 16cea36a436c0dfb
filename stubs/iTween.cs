// Stand-in for the iTween tween plug-in: MoveTo and RotateTo really tween over the frames, send
// onComplete at the end and remove themselves; a new tween of the same kind on an object replaces
// the running one. Only the arguments and ease types the game uses are read.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutSine,
        easeOutCubic,
        easeInElastic
    }

    public bool isRunning;

    bool rotating, isLocal;
    Vector3 from, to;
    float duration, elapsed;
    EaseType easing;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    /// <summary>Stops every tween on the object; none of them sends onComplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.isRunning = false;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, bool rotating)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.rotating == rotating)
            {
                running.isRunning = false;
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.rotating = rotating;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.to = (Vector3)args[rotating ? "rotation" : "position"];
        tween.duration = args.ContainsKey("time") ? (float)args["time"] : 1f;
        // A missing easetype gives linear here. iTween itself defaults to easeOutExpo.
        tween.easing = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.onComplete = args["onComplete"] as string;
        tween.onCompleteTarget = args["onCompleteTarget"] as GameObject ?? target;
        tween.from = tween.Current;
        if (rotating)
        {
            for (int axis = 0; axis < 3; axis++)
                tween.to = With(tween.to, axis, Get(tween.from, axis) + Mathf.DeltaAngle(Get(tween.from, axis), Get(tween.to, axis)));
        }
        tween.isRunning = true;
    }

    Vector3 Current
    {
        get
        {
            if (rotating)
                return isLocal ? transform.localEulerAngles : transform.eulerAngles;
            return isLocal ? transform.localPosition : transform.position;
        }
        set
        {
            if (rotating && isLocal)
                transform.localEulerAngles = value;
            else if (rotating)
                transform.eulerAngles = value;
            else if (isLocal)
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    void Update()
    {
        if (!isRunning)
            return;
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Current = Vector3.Lerp(from, to, Ease(t));
        if (t < 1f)
            return;
        isRunning = false;
        Destroy(this);
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            onCompleteTarget.SendMessage(onComplete);
    }

    float Ease(float t)
    {
        switch (easing)
        {
            case EaseType.easeInOutSine:
                return -0.5f * ((float)System.Math.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f)
                    return t;
                return -(float)(System.Math.Pow(2, 10 * (t - 1)) * System.Math.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f));
            default:
                return t;
        }
    }

    static float Get(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    static Vector3 With(Vector3 v, int axis, float value)
    {
        if (axis == 0)
            v.x = value;
        else if (axis == 1)
            v.y = value;
        else
            v.z = value;
        return v;
    }
}
