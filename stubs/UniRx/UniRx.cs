// Stand-in for UniRx (reactive streams for Unity), written for this project: the few operators the scripts use,
// over System.IObservable<T>/IObserver<T>.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default { get { return default; } }
    }

    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped;
        Exception error;

        public void OnNext(T value) { if (!stopped) foreach (IObserver<T> o in observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception e) { End(e); }
        public void OnCompleted() { End(null); }

        void End(Exception e)
        {
            if (stopped) return;
            stopped = true;
            error = e;
            IObserver<T>[] all = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> o in all) if (e != null) o.OnError(e); else o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped)
            {
                if (error != null) observer.OnError(error); else observer.OnCompleted();
                return new Disposer(null);
            }
            observers.Add(observer);
            return new Disposer(() => observers.Remove(observer));
        }

        /// <summary>
        /// After Dispose, OnNext is ignored and Subscribe gets OnCompleted in this stub; UniRx's
        /// Subject throws ObjectDisposedException from both once disposed.
        /// </summary>
        public void Dispose() { stopped = true; observers.Clear(); }
    }

    sealed class Disposer : IDisposable
    {
        Action action;
        public Disposer(Action action) { this.action = action; }
        public void Dispose() { Action a = action; action = null; a?.Invoke(); }
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;
        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted;
        }
        public void OnNext(T value) { if (!stopped) onNext(value); }
        public void OnError(Exception e) { if (stopped) return; stopped = true; onError(e); }
        public void OnCompleted() { if (stopped) return; stopped = true; onCompleted(); }
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
    }

    public static partial class Observable
    {
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources)
        {
            return new AnonymousObservable<T>(observer =>
            {
                // With no sources nothing ever calls OnCompleted here, while UniRx's Merge of an
                // empty set completes at once.
                int left = sources.Length;
                var subscriptions = new List<IDisposable>();
                foreach (IObservable<T> source in sources)
                    subscriptions.Add(source.Subscribe(new AnonymousObserver<T>(observer.OnNext, observer.OnError,
                        () => { if (--left == 0) observer.OnCompleted(); })));
                return new Disposer(() => { foreach (IDisposable s in subscriptions) s.Dispose(); });
            });
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return new AnonymousObservable<T>(source.Subscribe);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return new AnonymousObservable<Unit>(observer => source.Subscribe(
                new AnonymousObserver<T>(_ => observer.OnNext(Unit.Default), observer.OnError, observer.OnCompleted)));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, e => ExceptionDispatchInfo.Capture(e).Throw(), () => { }));
        }
    }
}
