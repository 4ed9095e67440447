/*
 * Runs the startup loading steps once, spread over several frames. It loads default XML, motion,
 * sound and atlases, then sizes the texture pool and loads common materials. It then begins the UI
 * load and, if a share flag is set, the share text. It finally destroys its own object.
 */
using System;
using System.Collections;
using UnityEngine;

public class PFLoading : MonoBehaviour
{
	private void Awake()
	{
		// Keeps the loader alive across scene loads so the coroutine can finish.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private IEnumerator Start()
	{
		// Returning the IEnumerator from Start makes Unity run DoLoading as a coroutine.
		return DoLoading();
	}

	private IEnumerator DoLoading()
	{
		PFGCMgr.gc();
		// Calls LoadDefault repeatedly within a single frame until it returns true.
		while (!PFXmlMgr.Inst.LoadDefault())
		{
		}
		yield return null;
		if (PFResource.BeginLoadMotion())
		{
			while (!PFResource.LoadMotion())
			{
			}
		}
		yield return null;
		if (PFResource.BeginLoadSound())
		{
			while (!PFResource.LoadSound())
			{
			}
			// This yield runs only when sound loading began, while motion loading is always
			// followed by one.
			yield return null;
		}
		if (PFResource.BeginLoadAtlas())
		{
			while (!PFResource.LoadAtlas())
			{
				// Atlas loading yields one frame per call, unlike the motion and sound loops.
				yield return null;
			}
		}
		PFGCMgr.gc();
		if (EVDAZOTexturePool.isLowMode)
		{
			Debug.Log("Low texture mode");
			// Low mode halves each slot's size: slot 0 is 1024 instead of 2048, and slots 1 and 2
			// are 512 instead of 1024.
			EVDAZOTexturePool.Inst.SetTextureSize(0, new Vector2(1024f, 1024f));
			EVDAZOTexturePool.Inst.SetTextureSize(1, new Vector2(512f, 512f));
			EVDAZOTexturePool.Inst.SetTextureSize(2, new Vector2(512f, 512f));
		}
		else
		{
			EVDAZOTexturePool.Inst.SetTextureSize(0, new Vector2(2048f, 2048f));
			EVDAZOTexturePool.Inst.SetTextureSize(1, new Vector2(1024f, 1024f));
			EVDAZOTexturePool.Inst.SetTextureSize(2, new Vector2(1024f, 1024f));
		}
		// Default textures are created only when the pool is empty, so a pool that already has
		// entries keeps them.
		if (EVDAZOTexturePool.Inst.poolSize == 0)
		{
			EVDAZOTexturePool.Inst.CreateTextureDefault(0);
			EVDAZOTexturePool.Inst.CreateTextureDefault(1);
			EVDAZOTexturePool.Inst.CreateTextureDefault(2);
			PFGCMgr.gc();
		}
		yield return null;
		PFMgr.Inst.m_Texture.LoadMaterial("Texture/Common/M_NoImage", "Texture/Common/M_Mail", "Texture/Common/M_Pay");
		PFMgr.Inst.m_TextureFB.LoadTexture("Texture/Common/T_FacebookProfile");
		PFResource.BeginLoadUI();
		yield return null;
		if (ChinaSDKManager.EMABLE_WECHAT)
		{
			UMSocialSdk.SetTextSuccess(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_SHARE_SUCCESS"));
		}
		PFGCMgr.gc();
		yield return null;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
