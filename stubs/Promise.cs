// Stand-in for the promise library (uPromise): promises that settle once, handlers that run when
// they settle (at once when added after), and promises run one after another.
using System;
using System.Collections.Generic;

namespace uPromise
{
    public class Promise
    {
        private enum State
        {
            Pending,
            Resolved,
            Rejected,
        }

        private State state = State.Pending;
        private object value;
        private readonly List<Action> handlers = new List<Action>();

        protected void Settle(bool isResolved, object value)
        {
            if (state != State.Pending) return;
            state = isResolved ? State.Resolved : State.Rejected;
            this.value = value;
            foreach (Action handler in handlers) handler();
            handlers.Clear();
        }

        private void WhenSettled(Action handler)
        {
            if (state == State.Pending) handlers.Add(handler);
            else handler();
        }

        /// <summary>
        /// On resolve, the returned promise resolves with what onResolved returns, or rejects when it
        /// throws; a rejection passes on.
        /// </summary>
        public Promise Then(Func<object, object> onResolved)
        {
            Promise next = new Promise();
            WhenSettled(() =>
            {
                if (state == State.Rejected)
                {
                    next.Settle(false, value);
                    return;
                }
                object result;
                try { result = onResolved(value); }
                catch (Exception e)
                {
                    next.Settle(false, e);
                    return;
                }
                next.Settle(true, result);
            });
            return next;
        }

        /// <summary>
        /// On reject, runs onRejected and resolves the returned promise, so the failure is handled; a
        /// resolve passes on.
        /// </summary>
        public Promise Fail(Action onRejected)
        {
            Promise next = new Promise();
            WhenSettled(() =>
            {
                if (state == State.Rejected) onRejected();
                next.Settle(true, state == State.Rejected ? null : value);
            });
            return next;
        }

        /// <summary>
        /// Calls each function once the promise of the one before has resolved; an unhandled
        /// rejection stops the rest and rejects the whole.
        /// </summary>
        public static Promise AllSequentially(params Func<Promise>[] promiseFuncs)
        {
            Promise all = new Promise();
            void RunFrom(int index)
            {
                if (index == promiseFuncs.Length)
                {
                    all.Settle(true, null);
                    return;
                }
                Promise current = promiseFuncs[index]();
                current.WhenSettled(() =>
                {
                    if (current.state == State.Rejected) all.Settle(false, current.value);
                    else RunFrom(index + 1);
                });
            }
            RunFrom(0);
            return all;
        }
    }

    public class Deferred<T> : Promise
    {
        public void Resolve(T value)
        {
            Settle(true, value);
        }

        public void Reject()
        {
            Settle(false, null);
        }
    }
}
