// Working replacement for DOTween (DG.Tweening): the members that Neck calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

public class Tween
{
    internal Func<float, bool> play = deltaTime => true;
    private TweenCallback m_onComplete;

    public Tween OnComplete(TweenCallback action)
    {
        m_onComplete = action;
        return this;
    }

    internal bool Advance(float deltaTime)
    {
        bool ended = play(deltaTime);
        if (ended)
        {
            m_onComplete?.Invoke();
        }
        return ended;
    }
}

public class Sequence : Tween
{
    private readonly List<Tween> m_steps = new();

    public Sequence()
    {
        play = deltaTime =>
        {
            // A finished step's leftover time is dropped and later steps get zero this frame,
            // unlike DOTween, which carries it along the sequence timeline.
            for (; m_steps.Count > 0 && m_steps[0].Advance(deltaTime); deltaTime = 0f)
            {
                m_steps.RemoveAt(0);
            }
            return m_steps.Count == 0;
        };
    }

    public Sequence Append(Tween tween)
    {
        DOTween.playing.Remove(tween);
        m_steps.Add(tween);
        return this;
    }

    public Sequence AppendCallback(TweenCallback callback) => Append(new Tween().OnComplete(callback));
}

public static class DOTween
{
    internal static readonly List<Tween> playing = new();

    public static Sequence Sequence() => Play(new Sequence());

    // Played by a driver object, [DOTween], made once a scene.
    internal static T Play<T>(T tween) where T : Tween
    {
        if (UnityEngine.Object.FindObjectsOfType<DOTweenDriver>().Length == 0)
        {
            playing.Clear();
            new GameObject("[DOTween]").AddComponent<DOTweenDriver>();
        }
        playing.Add(tween);
        return tween;
    }
}

public static class ShortcutExtensions
{
    // From where the body stands at the start, eased OutQuad, DOTween's default.
    public static Tween DOMove(this Rigidbody target, Vector3 endValue, float duration)
    {
        Vector3? startValue = null;
        float elapsed = 0f;
        return DOTween.Play(new Tween
        {
            play = deltaTime =>
            {
                startValue ??= target.position;
                float k = Math.Min((elapsed += deltaTime) / duration, 1f);
                target.MovePosition(Vector3.Lerp(startValue.Value, endValue, 1f - (1f - k) * (1f - k)));
                return k >= 1f;
            }
        });
    }
}

internal class DOTweenDriver : MonoBehaviour
{
    private void Update()
    {
        foreach (Tween tween in DOTween.playing.ToArray())
        {
            if (tween.Advance(Time.deltaTime))
            {
                DOTween.playing.Remove(tween);
            }
        }
    }
}
