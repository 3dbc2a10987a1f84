// A plain stand-in of the Unity engine, not the engine itself: only the members that the game calls,
// and Engine, the host side that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine;

/// <summary>The host side: the live objects, the scene and prefab builders by name, and the frames.</summary>
public static class Engine
{
	public static readonly List<GameObject> objects = new();
	public static readonly Dictionary<string, Func<GameObject>> builders = new();
	public static bool quit;
	internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
	private static readonly HashSet<MonoBehaviour> started = new();

	/// <summary>Start on each behaviour newly active in the hierarchy, then Update, then one step of each coroutine not waiting for a WWW.</summary>
	public static void Frame(float dt)
	{
		Time.deltaTime = dt;
		MonoBehaviour[] live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
		foreach (MonoBehaviour b in live.Where(b => b.gameObject.activeInHierarchy && started.Add(b)))
			Call(b, "Start");
		foreach (MonoBehaviour b in live.Where(b => b.gameObject.activeInHierarchy && started.Contains(b)))
			Call(b, "Update");
		foreach (var c in coroutines.ToArray())
		{
			if (c.owner.gameObject.destroyed || (!(c.routine.Current is WWW www && !www.isDone) && !c.routine.MoveNext()))
				coroutines.Remove(c);
		}
	}

	internal static void Call(object target, string method) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
}

public class Object
{
	public string name { get; set; }

	/// <summary>Hands back what Resources.Load built, without cloning.</summary>
	public static T Instantiate<T>(T original) where T : Object => original;

	/// <summary>Destroys a GameObject with its children.</summary>
	public static void Destroy(Object obj)
	{
		foreach (GameObject o in Engine.objects.ToArray())
		{
			for (Transform t = o.transform; t != null; t = t.parent)
			{
				if (t == ((GameObject)obj).transform)
				{
					o.destroyed = true;
					Engine.objects.Remove(o);
				}
			}
		}
	}

	public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
}

public class GameObject : Object
{
	public readonly Transform transform;
	internal readonly List<Component> components = new();
	internal bool destroyed, kept;

	public GameObject(string name)
	{
		this.name = name;
		this.transform = this.AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public bool activeSelf { get; private set; } = true;
	public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value) => this.activeSelf = value;

	/// <summary>Adds the component and runs its Awake.</summary>
	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		this.components.Add(component);
		Engine.Call(component, "Awake");
		return component;
	}

	public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

	/// <summary>Calls the named method on every component that has it.</summary>
	public void SendMessage(string methodName) => this.components.ToList().ForEach(c => Engine.Call(c, methodName));
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => this.gameObject.transform;
}

public class MonoBehaviour : Component
{
	/// <summary>Runs the routine to its first yield; Engine.Frame steps it on.</summary>
	public void StartCoroutine(IEnumerator routine)
	{
		if (routine.MoveNext())
			Engine.coroutines.Add((this, routine));
	}

	public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
}

public class Transform : Component
{
	public Vector3 position;
	public Transform parent;
}

public record struct Vector3(float x, float y, float z);

public record struct Color(float r, float g, float b, float a)
{
	public static Color white => new(1, 1, 1, 1);
	public static Color red => new(1, 0, 0, 1);
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
	public Sprite sprite;
}

/// <summary>Has no sound: prints what it is asked to do.</summary>
public class AudioSource : Component
{
	public void Play() => Console.WriteLine("Play " + this.gameObject.name);
	public void Pause() => Console.WriteLine("Pause " + this.gameObject.name);
}

/// <summary>key=value lines in PlayerPrefs.txt in the working directory, read at first use, written on Save.</summary>
public static class PlayerPrefs
{
	private static Dictionary<string, string> values;

	private static Dictionary<string, string> Values => values ??= File.Exists("PlayerPrefs.txt")
		? File.ReadAllLines("PlayerPrefs.txt").Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
		: new();

	public static string GetString(string key) => Values.GetValueOrDefault(key, string.Empty);
	public static void SetString(string key, string value) => Values[key] = value;
	public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
	public static void SetInt(string key, int value) => Values[key] = value.ToString();
	public static void Save() => File.WriteAllLines("PlayerPrefs.txt", Values.Select(p => p.Key + "=" + p.Value));
	public static void DeleteAll() => Values.Clear();
}

public static class Random
{
	private static readonly System.Random random = new();

	/// <summary>An int from min to max, max excluded.</summary>
	public static int Range(int min, int max) => random.Next(min, max);
}

/// <summary>Prints one line for each call that has no picture.</summary>
public static class Application
{
	public static string loadedLevelName { get; private set; }

	/// <summary>Destroys every object not kept by DontDestroyOnLoad and runs the scene's builder.</summary>
	public static void LoadLevel(string name)
	{
		Console.WriteLine("LoadLevel " + name);
		Engine.objects.Where(o => !o.kept && o.transform.parent == null).ToList().ForEach(Object.Destroy);
		loadedLevelName = name;
		Engine.builders[name]();
	}

	public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

	public static void Quit()
	{
		Console.WriteLine("Quit");
		Engine.quit = true;
	}
}

public static class Resources
{
	/// <summary>Runs the prefab's builder.</summary>
	public static T Load<T>(string path) where T : Object => Engine.builders[path]() as T;
}

public static class Time
{
	public static float deltaTime;
}

public class WaitForEndOfFrame
{
}

public class WWWForm
{
	internal readonly Dictionary<string, string> fields = new();

	public void AddField(string fieldName, string value) => this.fields[fieldName] = value;
}

/// <summary>Posts the form with HttpClient; isDone once the answer or the error is in.</summary>
public class WWW
{
	private static readonly HttpClient client = new();
	private volatile bool done;

	public WWW(string url, WWWForm form) => this.Post(url, form);

	public bool isDone => this.done;
	public string text { get; private set; }
	public string error { get; private set; }

	private async void Post(string url, WWWForm form)
	{
		try
		{
			HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
			this.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			this.error = response.IsSuccessStatusCode ? null : response.StatusCode.ToString();
		}
		catch (Exception e)
		{
			this.error = e.Message;
		}
		this.done = true;
	}
}

/// <summary>A device stand-in: a Java object that records the calls made on it and prints those that return nothing, such as startActivity.</summary>
public class AndroidJavaObject
{
	private readonly string description;
	private readonly List<string> calls = new();

	public AndroidJavaObject(string className) => this.description = className;

	public T GetStatic<T>(string fieldName) => (T)(typeof(T) == typeof(string) ? this.description + "." + fieldName : (object)new AndroidJavaObject(this.description + "." + fieldName));

	public T Call<T>(string methodName, params object[] args)
	{
		this.calls.Add(methodName + "(" + string.Join(", ", args) + ")");
		return (T)(object)this;
	}

	public void Call(string methodName, params object[] args) => Console.WriteLine(this + "." + methodName + "(" + string.Join(", ", args) + ")");

	public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(this.description + "." + methodName + "(" + string.Join(", ", args) + ")");

	public override string ToString() => this.description + (this.calls.Count > 0 ? "[" + string.Join(", ", this.calls) + "]" : string.Empty);
}

public class AndroidJavaClass : AndroidJavaObject
{
	public AndroidJavaClass(string className) : base(className)
	{
	}
}
