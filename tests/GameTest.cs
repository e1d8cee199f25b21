using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty world, with PlayerPrefs kept in a fresh folder.
public abstract class GameTest : IDisposable {
	protected GameTest () {
		Environment.SetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory ().FullName);
		Host.Reset ();
		Host.SceneLoaded = null;
	}

	public void Dispose () {
		Host.Reset ();
	}

	protected static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform);
		return child;
	}
}
