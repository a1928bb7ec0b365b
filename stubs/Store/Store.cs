// Stand-in for the device billing store: a purchase fails and a restore finds nothing, unless a test asks for paid.
using System;
using UnityEngine;

public static class Store
{
	private static readonly string[] _items = { "fullversion", "unlockgun", "unlockalllevels" };
	private static bool _paid;

	// Only for a test's own use.
	public static void AnswerPaidForTests(bool paid)
	{
		_paid = paid;
	}

	public static void Purchase(string item, Action<bool> done)
	{
		Host.Print("purchase: " + item + (_paid ? " done" : " failed"));
		done(_paid);
	}

	public static void Restore(Action<string[]> done)
	{
		string[] items = _paid ? (string[])_items.Clone() : new string[0];
		Host.Print("restore: " + (_paid ? string.Join(" ", items) : "nothing"));
		done(items);
	}

	// For Host.Clear: unpaid again.
	internal static void Clear()
	{
		_paid = false;
	}
}
