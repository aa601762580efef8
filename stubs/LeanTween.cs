// Stand-in for LeanTween: LeanTween.move really moves the object over the frames, with its ease.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    easeInOutSine
}

public class LTDescr
{
    internal GameObject Target;
    internal Vector3 From;
    internal Vector3 To;
    internal float Duration;
    internal float Elapsed;

    /// <summary>
    /// Every tween eases in and out along a sine, the one ease there is here.
    /// </summary>
    public LTDescr setEase(LeanTweenType ease)
    {
        return this;
    }
}

/// <summary>
/// Runs the tweens each frame from an object kept across scenes.
/// </summary>
public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> Tweens = new List<LTDescr>();
    static LeanTween _runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        if (_runner == null)
        {
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            _runner = host.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { Target = gameObject, From = gameObject.transform.position, To = to, Duration = time };
        Tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in Tweens.ToArray())
        {
            tween.Elapsed += Time.deltaTime;
            float share = Math.Min(tween.Elapsed / tween.Duration, 1);
            float eased = (float)(1 - Math.Cos(Math.PI * share)) / 2;
            Vector3 step = tween.To - tween.From;
            tween.Target.transform.position = tween.From + new Vector3(step.x * eased, step.y * eased, step.z * eased);
            if (share >= 1)
            {
                Tweens.Remove(tween);
            }
        }
    }
}
