/*
 * Map object whose availability, computed each frame by the base OnUpdate, shows or hides a lazily
 * created item-period dialog above it. In the owner's scene, a click on an enabled object forwards
 * to that dialog.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Object/SmartPhone")]
public class PFObjectSmartPhone : PFObjectBase
{
	//////////////////////////////////////////////////////////////////////////

	EVDAZOLayerImage				m_image;
	PFDlgItemPeriodState		m_dlgState;

	//////////////////////////////////////////////////////////////////////////
	public override bool isEnable
    {
		get { return (m_nEnable == 1) ? true : false; }
        set 
		{
            int nEnable = value ? 1 : 0;
			
			// The flag is stored only when the image component exists, but the dialog's visibility
			// is set on every assignment, which means every frame.
			if(image != null)
            {
	            if(m_nEnable != nEnable)
	            {
	                m_nEnable = nEnable;
	            }
			}

			dlgState.gameObject.SetActive((m_nEnable == 1) ? true : false);
        }
    }

	public EVDAZOLayerImage image
	{
		get
		{
			if(m_image == null)
			{
				m_image = gameObject.GetComponent<EVDAZOLayerImage>();
			}

			return m_image;
		}
	}

	public PFDlgItemPeriodState dlgState
	{
		get
		{
			if(m_dlgState == null)
			{
				GameObject objItem;
				objItem	= QUADELORMgr.Inst.AddDlgItem(PFResource.FindUI("DlgItemPeriodState"), "DlgItemPeriodState_" + m_dwID.ToString());
				if(objItem != null)
				{
					m_dlgState					= objItem.GetComponent<PFDlgItemPeriodState>();
					m_dlgState.target			= image.gameObject;
					// The dialog is told this object's id.
					m_dlgState.objectid			= m_dwID;

					QUADELORBase uibase 	= objItem.GetComponent<QUADELORBase>();

					Vector2 depthPoint	= EVDAZOIsoMetric.GetPixel2Sel(PFConfig.m_ptTileSize, m_image.cachedTransform.position);

					// Created active, with depth set to the sum of the iso cell coordinates.
					objItem.SetActive(true);
					uibase.depth 	= (int)(depthPoint.x + depthPoint.y);
				}
			}

			return m_dlgState;
		}
	}
	//////////////////////////////////////////////////////////////////////////

	public override void Start()
	{

	}
	
	private void Update()
	{
		if(PFData.IsValid() == false) return;

		OnUpdate();
	}

	private void OnDestroy()
	{
		if(m_dlgState != null)
		{
			GameObject.Destroy(m_dlgState.gameObject);
			m_dlgState	= null;
		}
	}

    //////////////////////////////////////////////////////////////////////////
    public override void OnClick()
    {
		// Clicks in a visited scene are ignored.
		if("0" != PFMgr.Inst.m_Friend.index)	return;
		if(isEnable == false)					return;

		dlgState.OnClickItemPeriod(null);
    }
}
