// Stand-in for the tweening library (DG.Tweening): tweens and sequences driven by the engine
// stand-in's frames through a hidden behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutCubic,
        OutBack
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float m_Duration;
        internal float m_Delay;
        internal bool m_IndependentUpdate;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal object m_Target;
        internal bool m_Nested;
        // The part of the last step's time that came after the end.
        internal float m_Leftover;
        float m_Elapsed;
        bool m_Started;

        internal Tween(object target, float duration)
        {
            m_Target = target;
            m_Duration = duration;
            DOTween.s_active.Add(this);
            DOTween.EnsureDriver();
        }

        /// <summary>
        /// Stops where it is; with complete, jumps to the end and calls OnComplete first.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (!DOTween.s_active.Remove(this) && !m_Nested)
                return;
            if (complete)
                Finish();
        }

        // Moves time on; true once the tween has ended.
        internal virtual bool Step(float dt)
        {
            m_Elapsed += dt;
            if (m_Elapsed < m_Delay)
                return false;
            float t = m_Duration <= 0 ? 1 : Math.Min(1, (m_Elapsed - m_Delay) / m_Duration);
            BeginOnce();
            if (t >= 1)
            {
                m_Leftover = m_Elapsed - m_Delay - m_Duration;
                Finish();
                return true;
            }
            Apply(Evaluate(t));
            return false;
        }

        internal virtual void Finish()
        {
            BeginOnce();
            Apply(1);
            m_OnComplete?.Invoke();
        }

        void BeginOnce()
        {
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        float Evaluate(float t)
        {
            switch (m_Ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    /// <summary>
    /// Takes its target from the value it has when the tween starts to the end value.
    /// </summary>
    public sealed class Tweener<T> : Tween
    {
        readonly Func<T> m_Getter;
        readonly Action<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly T m_End;
        T m_Start;

        internal Tweener(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
            : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_Lerp = lerp;
            m_End = end;
        }

        internal override void Begin() => m_Start = m_Getter();
        // An eased value may pass the ends; only the end itself is set exactly.
        internal override void Apply(float t) => m_Setter(t == 1 ? m_End : m_Lerp(m_Start, m_End, t));
    }

    /// <summary>
    /// Plays the appended tweens one after the other.
    /// </summary>
    public sealed class Sequence : Tween
    {
        readonly Queue<Tween> m_Tweens = new Queue<Tween>();

        internal Sequence() : base(null, 0) { }

        internal void Add(Tween tween)
        {
            DOTween.s_active.Remove(tween);
            tween.m_Nested = true;
            m_Tweens.Enqueue(tween);
        }

        internal override bool Step(float dt)
        {
            // A tween that ends mid-step hands the rest of the step to the next one.
            while (m_Tweens.Count > 0 && m_Tweens.Peek().Step(dt))
                dt = m_Tweens.Dequeue().m_Leftover;
            if (m_Tweens.Count > 0)
                return false;
            m_OnComplete?.Invoke();
            return true;
        }

        internal override void Finish()
        {
            while (m_Tweens.Count > 0)
                m_Tweens.Dequeue().Finish();
            m_OnComplete?.Invoke();
        }

        internal override void Begin() { }
        internal override void Apply(float t) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_active = new List<Tween>();
        static GameObject s_driver;

        public static Sequence Sequence() => new Sequence();

        internal static void EnsureDriver()
        {
            if (s_driver == null)
            {
                s_driver = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                s_driver.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(s_driver);
            }
        }

        // Called each frame by the hidden behaviour.
        internal static void Update()
        {
            foreach (var tween in s_active.ToList())
            {
                if (!s_active.Contains(tween))
                    continue;
                // A tween whose target was destroyed is killed.
                if (tween.m_Target is UnityEngine.Object target && target == null)
                {
                    s_active.Remove(tween);
                    continue;
                }
                float dt = tween.m_IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if (tween.Step(dt))
                    s_active.Remove(tween);
            }
        }

        internal static void KillTarget(object target)
        {
            s_active.RemoveAll(t => ReferenceEquals(t.m_Target, target));
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();

        // Tweens end with the scene that ran them.
        void OnDestroy() => DOTween.s_active.Clear();
    }
}
