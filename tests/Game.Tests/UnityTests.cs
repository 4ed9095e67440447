// Tests of the Unity stand-in's rules that the game's code rests on.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Each class tagged "Player" shares the static player, scene and log state, so the collection
/// makes them run one after another.
/// </summary>
[CollectionDefinition("Player", DisableParallelization = true)]
public class PlayerCollection { }

// Tiny behaviours for rules no compiled game class shows yet: each logs the messages it gets.
public class Probe : MonoBehaviour
{
	/// <summary>
	/// Static, so every Probe writes to one list, and the test constructor clears it before each
	/// test.
	/// </summary>
	public static List<string> Log = new List<string>();
	/// <summary>
	/// Private but serialized: prefab loading fills it from a path attribute, and tests set it
	/// through the child property.
	/// </summary>
	[SerializeField] GameObject m_child;
	public List<Transform> targets = new List<Transform>();
	public Transform outside;
	public int count;
	public E_Probe kind;
	public GameObject child { get { return m_child; } set { m_child = value; } }
	void Awake() { Log.Add(name + ":Awake"); }
	void OnEnable() { Log.Add(name + ":OnEnable"); }
	void Start() { Log.Add(name + ":Start"); }
	void Update() { Log.Add(name + ":Update"); }
	void LateUpdate() { Log.Add(name + ":LateUpdate"); }
	void OnDisable() { Log.Add(name + ":OnDisable"); }
	void OnDestroy() { Log.Add(name + ":OnDestroy"); }
	void OnLevelWasLoaded(int level) { Log.Add(name + ":OnLevelWasLoaded " + level); }
}
public enum E_Probe { None, Second }

public class Waiter : MonoBehaviour
{
	public List<string> Log = new List<string>();
	/// <summary>
	/// Each step logs Time.frameCount, so a test can check on which frame every kind of yield
	/// resumes.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		Log.Add("null " + Time.frameCount);
		yield return new WaitForSeconds(0.5f);
		Log.Add("seconds " + Time.frameCount);
		yield return StartCoroutine(Inner());
		Log.Add("nested " + Time.frameCount);
	}
	IEnumerator Inner()
	{
		yield return new WaitForEndOfFrame();
		Log.Add("endOfFrame " + Time.frameCount);
		yield return null;
	}
}

[Collection("Player")]
public class UnityTests : System.IDisposable
{
	/// <summary>
	/// Tests replace these paths, and Dispose restores them so later tests load from the usual
	/// folders.
	/// </summary>
	readonly string m_resources = Player.ResourcesPath, m_data = Player.DataPath;
	public UnityTests() { Player.Reset(); Probe.Log.Clear(); }
	public void Dispose() { Player.ResourcesPath = m_resources; Player.DataPath = m_data; Player.Reset(); }

	[Fact]
	public void LifecycleRunsInUnityOrder()
	{
		GameObject go = new GameObject("a");
		go.AddComponent<Probe>();
		Player.Frame();
		// Destroy is deferred: the object still compares as non-null until the next frame ends it.
		Object.Destroy(go);
		Assert.True(go != null);
		// In the second frame Update and LateUpdate still run before OnDisable and OnDestroy.
		Player.Frame();
		Assert.Equal(new[] { "a:Awake", "a:OnEnable", "a:Start", "a:Update", "a:LateUpdate", "a:Update", "a:LateUpdate", "a:OnDisable", "a:OnDestroy" }, Probe.Log);
	}

	[Fact]
	public void SetActiveCascadesDownTheTree()
	{
		GameObject parent = new GameObject("p");
		GameObject child = new GameObject("c");
		child.transform.parent = parent.transform;
		// With the parent inactive, the child's Awake waits until the hierarchy is activated, even
		// though the child itself stays active.
		parent.SetActive(false);
		child.AddComponent<Probe>();
		Player.Frame();
		Assert.Empty(Probe.Log);
		Assert.True(child.activeSelf && !child.activeInHierarchy);
		parent.SetActive(true);
		Player.Frame();
		parent.SetActive(false);
		Assert.Equal(new[] { "c:Awake", "c:OnEnable", "c:Start", "c:Update", "c:LateUpdate", "c:OnDisable" }, Probe.Log);
	}

	[Fact]
	public void DestroyedObjectsEqualNull()
	{
		GameObject go = new GameObject("a");
		Probe probe = go.AddComponent<Probe>();
		Object.Destroy(go);
		Player.Frame();
		// Destroyed objects compare equal to null and convert to false, while the C# references
		// still exist.
		Assert.True(go == null && probe == null && !go);
		Assert.Null(Object.FindObjectOfType(typeof(Probe)));
	}

	[Fact]
	public void CoroutinesWaitAsTold()
	{
		Waiter w = new GameObject("w").AddComponent<Waiter>();
		// Trace at 0.25 s a frame: Start yields null in frame 1 and resumes in frame 2; the 0.5 s
		// wait ends two frames later, in frame 4; end of frame still falls in frame 4; Inner's
		// final null ends it in frame 5.
		for (int i = 0; i < 10; i++) Player.Frame(0.25f);
		Assert.Equal(new[] { "null 2", "seconds 4", "endOfFrame 4", "nested 5" }, w.Log);
	}

	[Fact]
	public void InstantiatePointsReferencesIntoTheClone()
	{
		GameObject outside = new GameObject("outside");
		GameObject root = new GameObject("root");
		GameObject child = new GameObject("child");
		child.transform.parent = root.transform;
		Probe p = root.AddComponent<Probe>();
		p.child = child;
		p.targets.Add(child.transform);
		p.outside = outside.transform;
		p.count = 3;
		// References into the copied hierarchy are pointed at the clone's own objects, the list is
		// a new list, a reference outside stays the same, and plain values are copied.
		Probe c = ((GameObject)Object.Instantiate(root)).GetComponent<Probe>();
		Assert.Equal("root(Clone)", c.name);
		Assert.Same(c.transform.GetChild(0).gameObject, c.child);
		Assert.Same(c.transform.GetChild(0), c.targets[0]);
		Assert.NotSame(p.targets, c.targets);
		Assert.Same(outside.transform, c.outside);
		Assert.Equal(3, c.count);
		Assert.Contains("root(Clone):Awake", Probe.Log);
	}

	[Fact]
	public void SceneChangeKeepsDontDestroyOnLoad()
	{
		Player.AddScene("A", () => new GameObject("inA").AddComponent<Probe>());
		Player.AddScene("B", () => new GameObject("inB"));
		Player.LoadScene("A");
		GameObject kept = new GameObject("kept");
		kept.AddComponent<Probe>();
		Object.DontDestroyOnLoad(kept);
		// The frame after LoadLevel lets the load finish before the checks; B, added second, is
		// reported as level 1.
		Application.LoadLevel("B");
		Player.Frame();
		Assert.Null(GameObject.Find("inA"));
		Assert.NotNull(GameObject.Find("inB"));
		Assert.True(kept != null);
		Assert.Equal("B", Application.loadedLevelName);
		Assert.Contains("inA:OnDestroy", Probe.Log);
		Assert.Contains("kept:OnLevelWasLoaded 1", Probe.Log);
	}

	[Fact]
	public void ViewLoadsWithFieldsAndReferences()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(dir, "UI"));
		// In the prefab text, attributes on a component set its fields: paths are relative to the
		// root, lists are comma-separated, and enums are given by name.
		File.WriteAllText(Path.Combine(dir, "UI", "Dlg.prefab"),
			"<GameObject name='Dlg' layer='UI2D'><Probe m_child='Body/Button' targets='Body,Body/Button' count='7' kind='Second'/>" +
			"<GameObject name='Body' position='1,2,3'><GameObject name='Button' active='false'><BoxCollider size='100,30,1'/></GameObject></GameObject></GameObject>");
		Player.ResourcesPath = dir;
		GameObject view = (GameObject)Resources.Load("UI/Dlg", typeof(GameObject));
		// Loading only reads the prefab: no Awake runs and nothing appears in the scene until it
		// is instantiated.
		Assert.Empty(Probe.Log);
		Assert.Null(GameObject.Find("Dlg"));
		Probe p = ((GameObject)Object.Instantiate(view)).GetComponent<Probe>();
		Assert.Equal(LayerMask.NameToLayer("UI2D"), p.gameObject.layer);
		Assert.Same(p.transform.Find("Body/Button").gameObject, p.child);
		Assert.Equal(new[] { p.transform.GetChild(0), p.child.transform }, p.targets);
		Assert.Equal(7, p.count);
		Assert.Equal(E_Probe.Second, p.kind);
		Assert.Equal(new Vector3(1, 2, 3), p.transform.GetChild(0).localPosition);
		Assert.False(p.child.activeSelf);
		Assert.Equal(new Vector3(100, 30, 1), p.child.GetComponent<BoxCollider>().size);
		// The inactive Button gets no messages, so only the clone's root logs Awake and OnEnable.
		Assert.Equal(new[] { "Dlg(Clone):Awake", "Dlg(Clone):OnEnable" }, Probe.Log);
		Assert.Null(Resources.Load("UI/None", typeof(GameObject)));
		// A missing GameObject loads as null, but a missing Texture2D still returns an object.
		Assert.NotNull(Resources.Load("UI/None", typeof(Texture2D)));
	}

	[Fact]
	public void WWWFormEncodesAsUnitySends()
	{
		WWWForm form = new WWWForm();
		form.AddField("v", "a b+/=é");
		form.AddField("n", 5);
		// Spaces become +, the reserved characters are percent-encoded, and é is sent as its two
		// UTF-8 bytes C3 A9.
		Assert.Equal("v=a+b%2B%2F%3D%C3%A9&n=5", Encoding.ASCII.GetString(form.data));
	}

	[Fact]
	public void RaycastHitsTheNearestColliderOnTheMask()
	{
		Camera cam = new GameObject("cam").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -100);
		BoxCollider Box(string name, float z, int layer)
		{
			GameObject go = new GameObject(name) { layer = layer };
			go.transform.position = new Vector3(0, 0, z);
			return go.AddComponent<BoxCollider>();
		}
		// The camera sits at z -100; the other-layer and inactive boxes are closer but are
		// skipped, so the centre ray on layer 5 hits near at z 0 before far at z 10.
		Box("far", 10, 5);
		BoxCollider near = Box("near", 0, 5);
		Box("otherLayer", -5, 8);
		Box("inactive", -6, 5).gameObject.SetActive(false);
		Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
		Assert.True(Physics.Raycast(ray, out RaycastHit hit, 1000f, 1 << 5));
		Assert.Same(near, hit.collider);
		// A ray through the screen corner passes beside all the boxes and hits nothing.
		Assert.False(Physics.Raycast(cam.ScreenPointToRay(Vector3.zero), out hit, 1000f, 1 << 5));
	}

	[Fact]
	public void PlayerPrefsPersistInTheDataFolder()
	{
		Player.DataPath = Directory.CreateTempSubdirectory().FullName;
		PlayerPrefs.SetInt("level", 4);
		PlayerPrefs.SetString("id", "abc");
		// Reset keeps the prefs written in the data folder, so the values are read back
		// afterwards.
		Player.Reset();
		Assert.Equal(4, PlayerPrefs.GetInt("level", 0));
		Assert.Equal("abc", PlayerPrefs.GetString("id"));
		// "id" holds a string, so asking for it as an int returns the given default 9.
		Assert.Equal(9, PlayerPrefs.GetInt("id", 9));
	}
}
