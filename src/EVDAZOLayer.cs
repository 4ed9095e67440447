using UnityEngine;

public class EVDAZOLayer
{
	/// <summary>	Layer Define	</summary>
	public enum E_LAYER
	{
		BG			= 0,
		DoorBG		= 1,
		Road		= 2,
		Wall		= 3,
		Floor		= 4,
		WallDeco	= 5,
		Object		= 6,
		Roof		= 7,
		Delivery	= 8,
		Top			= 9,
		Emoticon	= 10,
		UI			= 11,

		Total,
	}

	private const float MAX								= 4096.0f;
	private const float MIN								= -4096.0f;

	/// <summary>	레이어에 맞는 Z값 리턴	</summary>
	/// <param name="vPos">좌표</param>
	/// <param name="eLayer">레이어</param>
	/// <param name="nDepth">뎁스</param>
	/// <returns>Z가 입력된 3D 좌표</returns>
	public static Vector3 GetLayer(Vector3 vPos, E_LAYER eLayer, int nDepth)
	{
		// Each layer gets a 50-unit Z band, with depth nudging 0.001 forward. Example: Object (6),
		// depth 10 gives -300.01. Depths of 50000 or more spill into the next band.
		vPos.z	= - (int) eLayer * 50.0f - nDepth * 0.001f;
		return vPos;
	}


	/// <summary>	클라봇 GetDepth		</summary>
	/// <param name="vPos">좌표</param>
	/// <param name="nDepth">뎁스</param>
	/// <returns>Z가 입력된 3D 좌표</returns>
	public static Vector3 GetDepth(Vector3 vPos, int nDepth)
	{
		// Maps z in [-4096, 4096] to [0, -50]. Example: z 0 gives -25, then +0.0002 per depth
		// step.
		vPos.z	= - (vPos.z - MAX) * 50.0f / ( MAX - MIN ) + nDepth * 0.0002f ;
		return vPos;
	}


	/// <summary>	패널 Z 레이어	</summary>
	/// <param name="eLayer">레이어</param>
	/// <param name="nDepth">뎁스</param>
	/// <returns>Z가 입력된 3d 좌표</returns>
	public static Vector3 GetPanelLayer(E_LAYER eLayer, int nDepth)
	{
		// Panels go the opposite way in Z to GetLayer, 125 per layer. Example: Top (9), depth 4
		// gives 1124.
		return new Vector3(0.0f, 0.0f, -1.0f * nDepth *0.25f +  ((int)eLayer * 125.0f));
	}
}
