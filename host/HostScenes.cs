// The start: plays Unity's part of loading scenes. Unity would build each scene from its .unity file;
// the scene files are not in the project, so each scene's root objects are made here, with what the
// scene's scripts expect.
using UnityEngine;

public static class HostScenes
{
	public const string First = "SceneIntro";

	public static void Register()
	{
		Player.AddScene(First, () =>
		{
			Camera cam = UICamera("Main Camera");
			new GameObject("SceneIntro").AddComponent<PFSceneIntro>().cam = cam;
		});
		Player.AddScene("SceneLogin", () => { new GameObject("SceneLogin").AddComponent<PFSceneLogin>().cam = UICamera("Camera"); });
		Player.AddScene("SceneWebLoading", () => { new GameObject("SceneWebLoading").AddComponent<PFSceneWebLoading>().cam = UICamera("Camera"); });
		Player.AddScene("SceneVisitLoading", () => { new GameObject("SceneVisitLoading").AddComponent<PFSceneVisitLoading>().cam = UICamera("Camera"); });
		Player.AddScene("SceneInterior", Interior);
	}

	/// <summary>
	/// The shop: the first-floor and outdoor cameras, the UI camera whose misses go to the scene input
	/// with its three input modes (play mode on), and the object holding PFData and the scene scripts.
	/// </summary>
	static void Interior()
	{
		GameObject input = new GameObject("SceneInput");
		input.AddComponent<QUADELORSceneInput>();
		PFInputEditMode inputEditMode = InputMode<PFInputEditMode>(input, "EditMode", false);
		PFInputPlayMode inputPlayMode = InputMode<PFInputPlayMode>(input, "PlayMode", true);
		PFInputFunctionality inputFunctionality = InputMode<PFInputFunctionality>(input, "Functionality", false);

		Camera cameraUI = UICamera("CameraUI");
		cameraUI.GetComponent<QUADELORCamera>().SceneInput = input;

		GameObject go = new GameObject("SceneInterior");
		PFData data = go.AddComponent<PFData>();
		data.inputEditMode = inputEditMode;
		data.inputPlayMode = inputPlayMode;
		data.inputFunctionality = inputFunctionality;
		data.sceneInterior = go.AddComponent<PFSceneInterior>();
		data.sceneFunctionality = go.AddComponent<PFSceneFunctionality>();
		data.cameraInterior = WorldCamera("CameraInterior", "Default", "Interior", "Food", "NPC", "People");
		data.cameraFunctionality = WorldCamera("CameraFunctionality", "Default", "Functionality", "NPC2st", "People");
		data.cameraUI = cameraUI;
	}

	static T InputMode<T>(GameObject parent, string name, bool active) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	/// <summary>An orthographic camera on the map that sees the given layers, with the 2D camera on it.</summary>
	static Camera WorldCamera(string name, params string[] layers)
	{
		GameObject go = new GameObject(name);
		Camera cam = go.AddComponent<Camera>();
		cam.cullingMask = 0;
		foreach (string layer in layers)
			cam.cullingMask |= 1 << LayerMask.NameToLayer(layer);
		go.AddComponent<EVDAZOCamera>();
		return cam;
	}

	/// <summary>An orthographic camera in front of the dialogs, with the UI's input camera on it.</summary>
	static Camera UICamera(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(0f, 0f, -1000f);
		Camera cam = go.AddComponent<Camera>();
		cam.cullingMask = 1 << LayerMask.NameToLayer("UI2D");
		go.AddComponent<QUADELORCamera>();
		return cam;
	}
}
