// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.App.
// FragmentManager and FragmentTransaction. A commit runs on the UI queue (or when the activity
// starts, or ExecutePendingTransactions); added fragments follow their activity's lifecycle and
// their views go into the container view with the given id. A transaction put on the back stack is
// undone by PopBackStack (and by the back key).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        readonly List<Action> pending = new List<Action>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public virtual int BackStackEntryCount { get { return backStack.Count; } }

        public virtual FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public virtual Fragment FindFragmentById(int id)
        {
            return added.LastOrDefault(f => f.Id == id);
        }

        public virtual Fragment FindFragmentByTag(string tag)
        {
            return tag == null ? null : added.LastOrDefault(f => f.Tag == tag);
        }

        public virtual void PopBackStack()
        {
            Enqueue(() => PopBackStackImmediate());
        }

        public virtual bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0)
                return false;
            var last = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            last.Undo();
            return true;
        }

        public virtual bool ExecutePendingTransactions()
        {
            bool any = false;
            while (pending.Count > 0)
            {
                var next = pending[0];
                pending.RemoveAt(0);
                next();
                any = true;
            }
            return any;
        }

        internal int Enqueue(Action action)
        {
            pending.Add(action);
            UiQueue.Post(() => ExecutePendingTransactions(), 0, this);
            return -1;
        }

        internal int PushBackStack(FragmentTransaction transaction)
        {
            backStack.Add(transaction);
            return backStack.Count - 1;
        }

        internal void AddFragment(Fragment fragment, int containerId, string tag)
        {
            // Adding an already added fragment is silently ignored here; the support
            // FragmentManager throws IllegalStateException instead.
            if (added.Contains(fragment))
                return;
            fragment.Id = containerId;
            if (tag != null)
                fragment.Tag = tag;
            fragment.FragmentManager = this;
            fragment.Activity = activity;
            fragment.Container = containerId == 0 ? null : activity.FindContainer(containerId);
            added.Add(fragment);
            fragment.MoveToState(activity.FragmentState);
        }

        internal void RemoveFragment(Fragment fragment)
        {
            if (!added.Remove(fragment))
                return;
            fragment.MoveToState(Fragment.Initial);
            fragment.Activity = null;
            fragment.Container = null;
        }

        internal IEnumerable<Fragment> Fragments(int containerId)
        {
            return added.Where(f => f.Id == containerId).ToList();
        }

        // The activity's lifecycle reached this state: every added fragment follows.
        internal void DispatchState(int state)
        {
            foreach (var f in added.ToList())
                f.MoveToState(state);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentOpen = 4097;

        readonly FragmentManager manager;
        // Each step as done and as undone (for the back stack).
        readonly List<KeyValuePair<Action, Action>> steps = new List<KeyValuePair<Action, Action>>();
        bool addToBackStack, committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return Add(containerViewId, fragment, null);
        }

        public virtual FragmentTransaction Add(Fragment fragment, string tag)
        {
            return Add(0, fragment, tag);
        }

        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(new KeyValuePair<Action, Action>(
                () => manager.AddFragment(fragment, containerViewId, tag),
                () => manager.RemoveFragment(fragment)));
            return this;
        }

        public virtual FragmentTransaction Remove(Fragment fragment)
        {
            int containerId = 0;
            steps.Add(new KeyValuePair<Action, Action>(
                () => { containerId = fragment.Id; manager.RemoveFragment(fragment); },
                () => manager.AddFragment(fragment, containerId, null)));
            return this;
        }

        // Removes the fragments in the container, then adds this one.
        public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            var removed = new List<Fragment>();
            steps.Add(new KeyValuePair<Action, Action>(
                () =>
                {
                    removed.AddRange(manager.Fragments(containerViewId).Where(f => f != fragment));
                    foreach (var f in removed)
                        manager.RemoveFragment(f);
                },
                () =>
                {
                    foreach (var f in removed)
                        manager.AddFragment(f, containerViewId, null);
                }));
            return Add(containerViewId, fragment, null);
        }

        public virtual FragmentTransaction AddToBackStack(string name)
        {
            // The name is dropped here, so entries can't be popped by name or read back by name as
            // in the support library.
            addToBackStack = true;
            return this;
        }

        public virtual FragmentTransaction SetTransition(int transit)
        {
            // The transition is ignored because nothing is drawn; the support library uses it to
            // choose the fragment animation.
            return this;
        }

        public virtual int Commit()
        {
            if (committed)
                throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            manager.Enqueue(Run);
            return addToBackStack ? manager.BackStackEntryCount : -1;
        }

        void Run()
        {
            foreach (var s in steps)
                s.Key();
            if (addToBackStack)
                manager.PushBackStack(this);
        }

        internal void Undo()
        {
            for (int i = steps.Count - 1; i >= 0; i--)
                steps[i].Value();
        }
    }
}
