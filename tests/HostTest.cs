// The tests play the Unity player's part through the stand-in's host API: each starts from a fresh player.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest
{
	/// <summary>
	/// Each test starts from a fresh host. Tests run one at a time (parallelization is off) because
	/// the host and the game's statics are shared.
	/// </summary>
	protected HostTest()
	{
		Host.Reset();
		Host.Echo = false;
	}

	// Sets a field a scene file would hold, private [SerializeField] ones included, as Unity's serializer does.
	protected static T Set<T>(T target, string field, object value)
	{
		// target may itself be a Type, for a static field on it. Each level is searched
		// DeclaredOnly, so walking up finds private fields declared on base classes.
		for (Type t = target is Type ? (Type)(object)target : target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			// A static field is set with no instance.
			if (f != null) { f.SetValue(f.IsStatic ? null : (object)target, value); return target; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	// Reads a field the test can't see otherwise.
	protected static object Get(object target, string field)
	{
		for (Type t = target is Type ? (Type)target : target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(f.IsStatic ? null : target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	protected static T Make<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	// A sound an AudioClipPlayer on owner can play: an AudioSource child whose clip has the sound's name.
	protected static AudioSource Sound(Component owner, string soundName)
	{
		AudioSource source = Make<AudioSource>(soundName, owner.transform);
		// A 1 s clip, shorter than the 100 s ones Sounds makes.
		source.clip = new AudioClip(soundName, 1f);
		return source;
	}

	// A real-money item (coindoubler, goremode, removeads) bought as the player buys it: the shop's UnibillManager, online,
	// hears the store complete the purchase, which only the test's own call to the billing stand-in does.
	protected static void Buy(string product)
	{
		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Host.Build(J28_ShopTests.BuildShop);
		Host.RunFrames(2);
		Unibiller.TestCompletePurchase("com.braveria.boomboomhamstergolf." + product);
		// Back offline after the purchase, so the rest of the test runs unreachable.
		Host.SetReachability(NetworkReachability.NotReachable);
	}

	protected static void NoScriptErrors()
	{
		Assert.Empty(Host.Exceptions);
	}
}
