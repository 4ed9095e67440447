/*
 * Shows a blocking wait indicator: a texture spinning at 500 degrees per second about z, over a
 * background scaled to the same size as the collider, which is re-enabled on each enable.
 */
using UnityEngine;

public class PFDlgWaitState : MonoBehaviour
{
	public QUADELORTexture uiTexture;
	public QUADELORSliceImage uiImageBG;	
	public BoxCollider boxCollider;
	
	void Update()
	{
		uiTexture.cachedTransform.Rotate( new Vector3( 0,0,-500 * Time.deltaTime) );
		
	}
	
	void OnEnable()
	{
		if(false == QUADELORMgr.IsValid())
		{
			return;
		}
		
		if(QUADELORMgr.Inst.load)
		{
			return;
		}
		boxCollider.enabled = true;
	}
	
	void Awake()
	{
		boxCollider.size = new Vector3(804f, 604f, 1f);
		uiImageBG.cachedTransform.localScale = boxCollider.size;
	}
}
