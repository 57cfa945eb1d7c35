// Stand-in for the UniRx library (not served by any registry here): the reactive property, the
// main-thread dispatcher and the web request that the game's scripts call, handing the observable
// work on to the System.Reactive package. "Main thread" is the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
	/// <summary>Sends its current value to each new subscriber, then every change of value.</summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly BehaviorSubject<T> subject;

		public ReactiveProperty(T initialValue) { subject = new BehaviorSubject<T>(initialValue); }

		public T Value
		{
			get { return subject.Value; }
			set { if (!Equals(subject.Value, value)) subject.OnNext(value); }
		}

		public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return System.ObservableExtensions.Subscribe(source, onNext);
		}
	}

	public static class Observable
	{
		static IScheduler MainThread { get { return new SynchronizationContextScheduler(Engine.MainThread, false); } }

		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
		{
			return System.Reactive.Linq.Observable.ObserveOn(source, MainThread);
		}

		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return System.Reactive.Linq.Observable.Timeout(source, dueTime, MainThread);
		}
	}

	public static class ObservableWWW
	{
		static readonly HttpClient client = new HttpClient();

		/// <summary>A real HTTP GET of the page's text.</summary>
		public static IObservable<string> Get(string url)
		{
			return System.Reactive.Linq.Observable.Defer(() =>
			{
				Engine.OutsideWork(1);
				return System.Reactive.Linq.Observable.FromAsync(ct => client.GetStringAsync(url, ct)).Finally(() => Engine.OutsideWork(-1));
			});
		}
	}

	public class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
					DontDestroyOnLoad(instance);
				}
				return instance;
			}
		}

		public static new Coroutine StartCoroutine(IEnumerator routine) { return ((MonoBehaviour)Instance).StartCoroutine(routine); }

		public static void Post(Action<object> action, object state) { Engine.MainThread.Post(s => action(s), state); }
	}
}
