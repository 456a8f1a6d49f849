// Stand-in for the engine's events (UnityEngine.Events).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        UnityAction m_Calls;

        public void AddListener(UnityAction call) => m_Calls += call;
        public void RemoveListener(UnityAction call) => m_Calls -= call;
        /// <summary>
        /// Runs only added listeners; Unity also runs persistent calls set in the Inspector.
        /// </summary>
        public void Invoke() => m_Calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        UnityAction<T0> m_Calls;

        public void AddListener(UnityAction<T0> call) => m_Calls += call;
        public void Invoke(T0 arg0) => m_Calls?.Invoke(arg0);
    }
}
