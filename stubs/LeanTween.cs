// Stand-in for the LeanTween tweening library, which no registry serves: only what Game calls.
// A tween moves its object's localPosition to the target over the given seconds, frame by frame,
// then calls its callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    public GameObject gameObject;
    public Vector3 from;
    public Vector3 to;
    public float time;
    public float passed;
    public Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        // The runner lives on its own object in the loaded scene, like any script.
        if (runner == null || !Player.objects.Contains(runner.gameObject))
        {
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        var tween = new LTDescr { gameObject = gameObject, from = gameObject.transform.localPosition, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    public static void cancelAll()
    {
        tweens.Clear();
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.passed += Time.deltaTime;
            float t = Math.Min(1, tween.passed / tween.time);
            tween.gameObject.transform.localPosition = new Vector3(tween.from.x + (tween.to.x - tween.from.x) * t, tween.from.y + (tween.to.y - tween.from.y) * t, tween.from.z + (tween.to.z - tween.from.z) * t);
            if (t >= 1 && tweens.Remove(tween))
            {
                tween.onComplete?.Invoke();
            }
        }
    }
}
