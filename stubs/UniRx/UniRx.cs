// Stand-in for the UniRx library (namespace UniRx): subjects, reactive properties and the operators
// the game calls, handed on to System.Reactive; the timed ones run on the engine's frames and time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly System.Reactive.Subjects.Subject<T> subject = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) => subject.OnNext(value);
        public void OnError(Exception error) => subject.OnError(error);
        public void OnCompleted() => subject.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
    }

    /// <summary>A value that notifies its changes; a new subscriber gets the current value first.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        readonly System.Reactive.Subjects.Subject<T> changed = new System.Reactive.Subjects.Subject<T>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changed.Subscribe(observer);
        }
    }

    public static class Observable
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        /// <summary>Disposes the subscription when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            UniRx.Triggers.ObservableTriggerExtensions.OnDestroyAsObservable(component.gameObject).Subscribe(_ => disposable.Dispose());
            return disposable;
        }

        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) =>
            Rx.Merge(seconds.Prepend(first));

        /// <summary>Each notification is passed on after the given time of engine frames.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Later(source, () => MainThreadDispatcher.AfterSeconds(dueTime.TotalSeconds));

        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) =>
            Later(source, () => MainThreadDispatcher.AfterFrames(frameCount));

        /// <summary>Emits 0 and completes after the given number of frames.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => Rx.Create<long>(o =>
        {
            MainThreadDispatcher.Add(MainThreadDispatcher.AfterFrames(dueTimeFrameCount), () => { o.OnNext(0L); o.OnCompleted(); });
            // Disposing does nothing here, so the step stays scheduled until its frame comes.
            // UniRx's TimerFrame stops when it is disposed.
            return () => { };
        });

        static IObservable<T> Later<T>(IObservable<T> source, Func<Func<bool>> due) => Rx.Create<T>(o =>
            System.ObservableExtensions.Subscribe(source,
                x => MainThreadDispatcher.Add(due(), () => o.OnNext(x)),
                o.OnError,
                () => MainThreadDispatcher.Add(due(), o.OnCompleted)));
    }

    /// <summary>Hidden engine object whose Update runs the scheduled steps, once per frame.</summary>
    internal class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        readonly List<Func<bool>> steps = new List<Func<bool>>();

        /// <summary>Runs step every frame until it returns true.</summary>
        internal static void Add(Func<bool> step)
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            instance.steps.Add(step);
        }

        internal static void Add(Func<bool> ready, Action action) => Add(() =>
        {
            if (!ready()) return false;
            action();
            return true;
        });

        internal static Func<bool> AfterFrames(int frames)
        {
            int due = Time.frameCount + frames;
            return () => Time.frameCount >= due;
        }

        /// <summary>Ready once the frames after this one have added up the given time.</summary>
        internal static Func<bool> AfterSeconds(double seconds)
        {
            int start = Time.frameCount;
            double elapsed = 0;
            return () => Time.frameCount != start && (elapsed += Time.deltaTime) >= seconds - 1e-6;
        }

        void Update()
        {
            var running = steps.ToArray();
            steps.Clear();
            steps.InsertRange(0, running.Where(step => !Run(step)).ToList());
        }

        static bool Run(Func<bool> step)
        {
            try
            {
                return step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }
    }
}

namespace UniRx.Toolkit
{
    /// <summary>A pool of components: returned instances are deactivated and handed out again.</summary>
    public abstract class ObjectPool<T> where T : Component
    {
        readonly Queue<T> queue = new Queue<T>();

        protected abstract T CreateInstance();

        public T Rent()
        {
            var instance = queue.Count > 0 ? queue.Dequeue() : CreateInstance();
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Return(T instance)
        {
            instance.gameObject.SetActive(false);
            queue.Enqueue(instance);
        }

        /// <summary>Fills the pool up to preloadCount, threshold instances a frame; emits once full.</summary>
        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold) => Rx.Create<Unit>(o =>
        {
            bool cancelled = false;
            MainThreadDispatcher.Add(() =>
            {
                if (cancelled) return true;
                for (int i = Math.Min(preloadCount - queue.Count, threshold); i > 0; i--)
                {
                    Return(CreateInstance());
                }
                if (queue.Count < preloadCount) return false;
                o.OnNext(Unit.Default);
                o.OnCompleted();
                return true;
            });
            return () => cancelled = true;
        });
    }
}

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        Subject<Unit> onDestroy;

        /// <summary>
        /// Once OnDestroy has run, the subject is completed, so a later subscriber gets only
        /// completion and no value. Because of this, AddTo on an already destroyed object never
        /// disposes. UniRx's trigger answers such a late subscriber with one value.
        /// </summary>
        internal IObservable<Unit> OnDestroyAsObservable() => onDestroy ??= new Subject<Unit>();

        void OnDestroy()
        {
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>Emits when the object is destroyed.</summary>
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            return trigger.OnDestroyAsObservable();
        }
    }
}
