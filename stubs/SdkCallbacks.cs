// Helper for the service stand-ins (Facebook, IronSource): like the real SDKs' own hidden GameObject, it
// delivers an SDK's asynchronous callback on the next frame, through a coroutine that Engine.Settle waits for.
using System;
using System.Collections;
using UnityEngine;

namespace UnityStub
{
    internal class SdkCallbacks : MonoBehaviour
    {
        static SdkCallbacks host;

        public static void Run(Action callback)
        {
            if (host == null)
            {
                GameObject go = new GameObject("SdkCallbacks");
                DontDestroyOnLoad(go);
                host = go.AddComponent<SdkCallbacks>();
            }
            host.StartCoroutine(NextFrame(callback));
        }

        static IEnumerator NextFrame(Action callback)
        {
            yield return null;
            callback();
        }
    }
}
