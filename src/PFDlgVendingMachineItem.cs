/*
 * Displays one vending machine slot for a material, with stock, capacity and required level. The
 * labels double as storage: nowItem, maxItem and enable read their values back by parsing label
 * text. Setting nowItem also updates the progress bar and picks the LED sprite. Charging moves
 * stock from the food inventory into the machine, up to the remaining capacity, then deselects the
 * slot.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/UI/DlgVendingMachineItem")]
public class PFDlgVendingMachineItem : MonoBehaviour
{
	private static readonly string[] m_szLed = { "Ui_VM_Btn_Possible", "Ui_VM_Btn_Shortage" };

	public QUADELORLabel m_labelNow;
	public QUADELORLabel m_labelMax;
	public QUADELORLabel m_labelCharge;
	public QUADELORLabel m_labelLv;

	public QUADELORImage m_imageItem;
	public QUADELORImage m_imageLED;
	public QUADELORImage m_imageOverLap;
	public QUADELORImage m_imageLv;
	public QUADELORImage m_imageMark;

	public QUADELORSprite uiSpriteEff;

	public QUADELORButton m_btnCharge;
	public QUADELORProgressBar m_progressItem;

	private int m_nItemID;
	private int m_nObjectIndex;

	public int id { get { return m_nItemID; } set { m_nItemID = value; } }
	public int index { get { return m_nObjectIndex; } set { m_nObjectIndex = value; } }
	public int nowItem
	{
		get { return SIXCommon.TryToParserInt(m_labelNow.text); }
		set
		{
			m_labelNow.text = value.ToString();
			m_progressItem.min = value;
			// Picks the first LED sprite while the bar's position is above zero and the second
			// otherwise.
			led = m_szLed[0.0f < m_progressItem.pos ? 0 : 1];
		}
	}
	public int maxItem
	{
		get { return SIXCommon.TryToParserInt(m_labelMax.text); }
		set
		{
			m_labelMax.text = value.ToString();
			m_progressItem.max = value;
		}
	}

	public string led { get { return m_imageLED.spriteName; } set { m_imageLED.spriteName = value; } }
	public bool enable
	{
		get
		{
			// Compares the required level shown on the label with the player's mastery total.
			return SIXCommon.TryToParserInt(m_labelLv.text) <= PFMgr.Inst.m_FoodMastery.totalsizeup;
		}
	}

	void Start()
	{
		m_labelCharge.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_CHARGE");
	}

	void OnEnable()
	{
		if (QUADELORMgr.Inst.load)
			return;

		S_MATERIAL mat;
		if (PFXmlMgr.Inst.m_xmlMaterial.GetData(m_nItemID, out mat))
		{
			m_labelLv.text = mat.nReqLv.ToString();
			
			// The lock image and the mark are shown together whenever mastery is below the
			// material's required level.
			m_imageLv      .gameObject.SetActive(PFMgr.Inst.m_FoodMastery.totalsizeup < mat.nReqLv ? true : false);
			m_imageMark    .gameObject.SetActive(m_imageLv.gameObject.activeSelf);
		}

		// Clears any leftover effect each time the slot is shown again.
		uiSpriteEff.gameObject.SetActive(false);
	}

	public void SetSelectItem(bool IsSelect)
	{
		m_imageOverLap.gameObject.SetActive(IsSelect);
		m_btnCharge.gameObject.SetActive(IsSelect);
		uiSpriteEff.gameObject.SetActive(false);
	}

	public void OnClickCharge(GameObject go)
	{
		// An id of 0 skips the charge and only deselects the slot.
		if (m_nItemID != 0)
		{
			S_COOKINVEN invenInfo = PFMgr.Inst.m_FoodInven.Find(m_nItemID);
			if (invenInfo != null)
			{
				int nCharge = invenInfo.vcAmount.value;

				// Limits the charge to the free space, e.g. max 20, now 15 and 8 in stock gives a
				// charge of 5, so the slot reaches 20.
				if (maxItem < (nCharge + nowItem))
					nCharge = maxItem - nowItem;

				nowItem += nCharge;

				PFSoundMgr.Inst.Play("28");
				PFMgr.Inst.m_VM.AddMaterial(m_nObjectIndex, m_nItemID, nCharge, false);
			}
		}

		SetSelectItem(false);
	}
}
