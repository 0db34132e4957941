// Stand-in for UnityEngine.MonoBehaviour: the base of scripts. The Engine calls Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus/OnApplicationPause by name (private
// methods too). Coroutines and Invoke are kept per behaviour and run by the Engine's frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal override void EngineAwake() => Engine.SendMessageTo(this, "Awake", null);
        internal override void EngineEnable() => Engine.SendMessageTo(this, "OnEnable", null);
        internal override void EngineDisable() => Engine.SendMessageTo(this, "OnDisable", null);
        internal override void EngineDestroy() => Engine.SendMessageTo(this, "OnDestroy", null);

        /// <summary>Runs to the first yield at once; null (with an error logged) if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine && routine != null);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1f);
    }
}
