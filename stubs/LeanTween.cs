// Stand-in for LeanTween: scale and rotateLocal as linear tweens over frame time, run by a hidden
// object that is kept across scene loads; setOnComplete runs when a tween ends.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float time, passed;
    internal bool rotate;
    private Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    internal bool Advance(float dt)
    {
        passed += dt;
        Vector3 value = Vector3.Lerp(from, to, time > 0 ? passed / time : 1f);
        if (rotate) target.transform.localEulerAngles = value;
        else target.transform.localScale = value;
        if (passed < time) return false;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    private static Runner runner;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(new LTDescr { target = gameObject, from = gameObject.transform.localScale, to = to, time = time });

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) =>
        Add(new LTDescr { target = gameObject, from = gameObject.transform.localEulerAngles, to = to, time = time, rotate = true });

    private static LTDescr Add(LTDescr tween)
    {
        if (runner == null)
        {
            var holder = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(holder);
            runner = holder.AddComponent<Runner>();
        }
        runner.tweens.Add(tween);
        return tween;
    }

    private class Runner : MonoBehaviour
    {
        internal readonly List<LTDescr> tweens = new List<LTDescr>();

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (tween.target == null || tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
