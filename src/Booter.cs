/*
 * Adds the components named in the inspector to this GameObject during Awake, optionally sends
 * each one a message, then removes this Booter in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class BootClass
{
	public bool isOnlyDev = false;
	public string className;
	public string reciver;
	public string[] args;
}

public class Booter : MonoBehaviour
{
	public BootClass[] bootClasses;

	void Awake()
	{
		if (null == bootClasses || 0 >= bootClasses.Length)
		{
			return;
		}

		foreach (var item in bootClasses)
		{
			if (item.isOnlyDev && !IsDevMode())
			{
				continue;
			}

			var type = Type.GetType(item.className);
			var comp = gameObject.AddComponent(type);
			if (null == comp)
			{
				continue;
			}

			if (string.IsNullOrEmpty(item.reciver))
			{
				continue;
			}

			if (null == item.args || 0 >= item.args.Length)
			{
				comp.SendMessage(item.reciver);
			}
			else
			{
				// The whole args array goes as a single SendMessage parameter, so the receiver
				// must take a string[].
				comp.SendMessage(item.reciver, item.args);
			}
		}
	}

	bool IsDevMode()
	{
		return false;
	}

	void Start()
	{
		Destroy(this);
	}
}
