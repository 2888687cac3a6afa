/*
 * Moves work between threads. RunInBackground starts each action on its own background thread,
 * while RunOnMainThread queues actions that Update later runs on the thread calling it. Destroy
 * stops queued work from running and interrupts started threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Planet.Tools;
using Uniject;

namespace Planet.Controller.Network
{
    public interface IThreadController
    {
        void RunInBackground(Action work);
        void RunOnMainThread(Action work);
        void Destroy();
    }

    public class ThreadController : TestableComponent, IThreadController
    {
        private readonly Queue<Action> _mainThreadWork = new Queue<Action>();
        private readonly List<Thread> _threads = new List<Thread>();
        private bool _destroyed;

        public ThreadController([Specify(Path = "Scripts")] TestableGameObject obj)
            : base(obj)
        {
        }

        public void RunInBackground(Action work)
        {
            // Finished threads are pruned on each call, so the list holds only threads that may
            // still be running.
            _threads.RemoveAll(t => !t.IsAlive);
            var thread = new Thread(work.Invoke) { IsBackground = true };
            _threads.Add(thread);
            thread.Start();
        }

        public void RunOnMainThread(Action work)
        {
            lock (_mainThreadWork)
                _mainThreadWork.Enqueue(work);
        }

        public override void Update()
        {
            Action[] work;
            // The queue is copied and cleared under the lock, then run outside it, so an action
            // can queue more work without deadlock; that work waits for the next Update.
            lock (_mainThreadWork)
            {
                work = _mainThreadWork.ToArray();
                _mainThreadWork.Clear();
            }
            foreach (var action in work)
            {
                // Checked per action, so a Destroy made by one action skips the rest of the batch.
                if (!_destroyed)
                    action();
            }
        }

        public void Destroy()
        {
            _destroyed = true;
            // Interrupt only wakes a thread blocked in Sleep, Wait or Join, such as
            // ConnectionService's reconnect delay.
            foreach (var thread in _threads)
                thread.Interrupt();
            Logger.Log(Logger.LogComponents.Network, "Network threads ended");
        }
    }
}
