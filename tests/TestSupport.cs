// Test support: every test starts from a fresh engine, server and game singletons, and reads what the game logged.
using System;
using System.IO;
using System.Reflection;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();

	protected SceneTest()
	{
		Console.SetOut(output);
		SceneRuntime.reset();
		SfsServer.Reset();
		// The game's lazy singletons keep themselves in a static field of their own type.
		foreach (Type t in typeof(com.dalneVex.valvaNix.client.NetworkManager).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.FieldType == t && !f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	/// <summary>What the game and the stand-ins printed so far.</summary>
	protected string log { get { return output.ToString(); } }

	protected static T load<T>(string scene) where T : Component
	{
		Assert.True(SceneRuntime.loadScene(scene));
		SceneRuntime.runFrame();
		return (T)SceneRuntime.findComponent(typeof(T).Name);
	}

	protected static void frames(int n = 1)
	{
		SceneRuntime.runFrames(n);
	}
}
