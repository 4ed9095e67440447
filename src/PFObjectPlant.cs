/*
 * Manages one plant pot that owns six plant units, which are its children. The pot sprite and the
 * units' visibility follow the enabled flag, and the plant manager is told of each change. A lock
 * dialog is created on demand and shown while the pot is disabled. Setting itemID re-applies the
 * current enabled state under the new item id.
 */
using UnityEngine;
using System;

[AddComponentMenu("PizzaHolic/Object/Plant")]
public class PFObjectPlant : PFObjectBase
{
	// * Private field

	private EVDAZOLayerImage			m_imagePlatPot = null;
	private int						m_nItemID = 0;

	// Locker
	private PFDlgPlantLock			m_dlgLock = null;

	/// <summary>
	/// Slots are indexed by PFMgrPlant.GetName2Sel applied to each child's name in Awake, not by
	/// child order.
	/// </summary>
	private PFObjectPlantUnit[]		m_objectPlantUnit = new PFObjectPlantUnit[6];


	// * Property field

	public PFDlgPlantLock dlgLock
	{
		// Created lazily and named after this pot so each pot gets its own dialog; it needs
		// m_imagePlatPot already set. It stays null if AddDlgItem returns null.
		get {
			if ( null == m_dlgLock ) {
				GameObject go = null;
				if ( null != ( go = QUADELORMgr.Inst.AddDlgItem( PFResource.FindUI( "DlgPlantLock" ), ( "DlgPlantLock_" + name ) ) ) ) {
					m_dlgLock = go.GetComponent<PFDlgPlantLock>();
					m_dlgLock.target = m_imagePlatPot.gameObject;
				}
			}

			return m_dlgLock;
		}
	}

	public override bool isEnable {
		get { return ( 1 == m_nEnable ? true : false ); }
		// Does nothing until the pot image is assigned. The sprite is the item id plus a suffix,
		// e.g. item 12 enabled gives "12_1_0" and disabled gives "12_0_0".
		set {
			if ( null != m_imagePlatPot ) {
				int nTemp = value ? 1 : 0;
				if ( m_nEnable != nTemp ) {
					string strTemp = string.Empty;
					if ( value ) {
						strTemp = m_nItemID.ToString() + "_1_0";
					} else {
						strTemp = m_nItemID.ToString() + "_0_0";
					}
					m_imagePlatPot.spriteName = strTemp;
					for ( int i = 0; i < m_objectPlantUnit.Length; ++i ) {
						m_objectPlantUnit[i].gameObject.SetActive( value );
					}
					m_nEnable = nTemp;

					PFMgr.Inst.m_Plant.EnablePlantPot( m_dwID, ( 1 == m_nEnable ? true : false ) );
				}

				// The dialog is visible exactly when the pot is disabled. The dlgLock property is
				// read before m_dlgLock, so a missing dialog is created before SetActive uses the
				// field.
				if ( null != PFData.Inst ) {
					bool isLock = ( 1 == m_nEnable ? false : true );
					bool enable = ( null != m_dlgLock && m_dlgLock.gameObject.activeSelf ? true : false );
					if ( enable != isLock ) {
						dlgLock.uiLabelLevel.text = m_stObject.nFoodLv.ToString();
						m_dlgLock.gameObject.SetActive( isLock );
					}
				}
			}
		}
	}

	public EVDAZOLayerImage image
	{
		get { return m_imagePlatPot; }
		set { m_imagePlatPot = value; }
	}

	
	public int itemID
	{
		set {
			bool temp = isEnable;
			m_nItemID = value;
			// -1 never equals 0 or 1, so the isEnable setter below always rewrites the sprite for
			// the new item id, even when the enabled state stays the same.
			m_nEnable = -1;	// Update을 위해서 Dirty Flag 사용
			isEnable = temp;
		}
	}

	public PFObjectPlantUnit[] unit
	{
		get { return m_objectPlantUnit; }
	}

	// * Public Method
	public override void Awake()
	{
		base.Awake();

		// The pot id comes from this object's name and is passed to every unit, together with its
		// slot index.
		int unitID = SIXCommon.TryToParserInt( name );
		Transform _transform = transform;
		for ( int i = 0; i < _transform.childCount; ++i ) {
			Transform childTransform = _transform.GetChild(i);
			int nSel = PFMgrPlant.GetName2Sel( childTransform.name );
			m_objectPlantUnit[nSel] = childTransform.gameObject.GetComponent<PFObjectPlantUnit>();
			m_objectPlantUnit[nSel].plantPotID = unitID;
			m_objectPlantUnit[nSel].pos = nSel;
		}
	}

	void Update()
	{
		if ( false == PFData.IsValid() ) return;

		OnUpdate();
	}
	/// <summary>
	/// The lock dialog is added through QUADELORMgr rather than under this object, so it has to be
	/// destroyed explicitly.
	/// </summary>
	void OnDestroy()
	{
		if ( null != m_dlgLock ) {
			Destroy( m_dlgLock.gameObject );
			m_dlgLock = null;
		}
	}

	public override void OnClick()
	{
	}
}
