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
