/*
 * Lets other threads run code on Unity's main thread: Enqueue adds an action to a thread-safe
 * queue and Update runs every queued action each frame. Instance creates the single dispatcher
 * object on first use and keeps it across scene loads.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour {
    private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
    private static UnityMainThreadDispatcher instance;

    public static UnityMainThreadDispatcher Instance() {
        // Unity's null check also treats a destroyed instance as missing, so a new one is made.
        if (instance == null) {
            var go = new GameObject("MainThreadDispatcher");
            instance = go.AddComponent<UnityMainThreadDispatcher>();
            DontDestroyOnLoad(go);
        }
        return instance;
    }

    void Update() {
        while (actions.TryDequeue(out var action)) {
            action?.Invoke();
        }
    }

    public void Enqueue(Action action) {
        actions.Enqueue(action);
    }
}
