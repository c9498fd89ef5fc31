/*
 * Runs actions queued from any thread in its next Update, on the engine's main thread.
 */
using System;
using System.Collections.Generic;

namespace HyperCasual
{
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        private readonly List<Action> actions = new List<Action>();

        public void AddActionOnUpdate(Action action)
        {
            lock (actions)
            {
                actions.Add(action);
            }
        }

        private void Update()
        {
            Action[] queued;
            lock (actions)
            {
                queued = actions.ToArray();
                actions.Clear();
            }
            foreach (var action in queued)
            {
                action();
            }
        }
    }
}
