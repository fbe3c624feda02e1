/*
 * Queues analytics calls and replays them from one coroutine, one call about every 1.1 seconds.
 * Ready creates the GoogleAnalyticsV4 child object and starts its session; each Log method and
 * StopSession only appends a closure to taskQueue. Closures check gaV4 when they run, so a call
 * queued before Ready is dropped if Ready still has not run by the time it comes up.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GGaManager : MonoBehaviour
{
	GoogleAnalyticsV4 gaV4;
	IEnumerator coroutine;
	List<Action> taskQueue = new List<Action>();
	List<Action> executeQueue = new List<Action>();

	void OnEnable()
	{
		// The enumerator is kept and reused, so re-enabling resumes the same loop, with its
		// pending executeQueue, instead of starting a second one.
		if (null == coroutine)
		{
			coroutine = QueueTask();
		}

		StartCoroutine(coroutine);
	}

	public void Ready()
	{
		GameObject goGA4 = new GameObject();
		goGA4.transform.SetParent(transform);
		goGA4.name = "GAv4";

		goGA4.transform.localPosition = Vector3.zero;
		goGA4.transform.localRotation = Quaternion.identity;
		goGA4.transform.localScale = Vector3.one;

		gaV4 = goGA4.AddComponent<GoogleAnalyticsV4>();

		gaV4.androidTrackingCode = "UA-XXXXXXXX-X";

		gaV4.productName = Application.productName;
		gaV4.bundleIdentifier = Application.bundleIdentifier;
		gaV4.bundleVersion = Application.version;
		gaV4.logLevel = GoogleAnalyticsV4.DebugMode.ERROR;

		gaV4.UncaughtExceptionReporting = true;
		gaV4.sendLaunchEvent = true;
		gaV4.enableAdId = true;

		gaV4.Ready();

		gaV4.StartSession();
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.LogEvent(eventCategory, eventAction, eventLabel, value);
			}
		});
	}

	public void LogScreen(string title)
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.LogScreen(title);
			}
		});
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
			}
		});
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.LogTransaction(transID, affiliation, revenue, tax, shipping, currencyCode);
			}
		});
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.LogItem(transID, name, sku, category, price, quantity, currencyCode);
			}
		});
	}

	public void StopSession()
	{
		taskQueue.Add(() =>
		{
			if (null != gaV4)
			{
				gaV4.StopSession();
			}
		});
	}

	public IEnumerator QueueTask()
	{
		while (true)
		{
			if (0 < taskQueue.Count)
			{
				// Moving the batch into executeQueue lets new calls land in taskQueue while this
				// batch replays. Example: three queued events run about 0, 1.1 and 2.2 seconds
				// after the batch starts, and anything added meanwhile waits for the next pass.
				executeQueue.AddRange(taskQueue);
				taskQueue.Clear();

				for (int i = 0; i < executeQueue.Count; ++i)
				{
					executeQueue[i]();
					yield return new WaitForSeconds(1f + 0.1f);
				}
				executeQueue.Clear();
			}
			else
			{
				yield return new WaitForSeconds(1f + 0.1f);
			}
		}
	}
}
