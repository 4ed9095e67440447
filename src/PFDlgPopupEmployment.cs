/*
 * Hiring popup that shows a randomly generated new worker beside the current one and animates
 * through states. Call SetDlgItem before enabling. OnEnable resets the cards and starts OpenState,
 * which hands off to MovingState and then HireState through _NextState. OK only requests Hire
 * through m_eSelState, which the running coroutine polls to cut its waits short. HireState commits
 * the worker, closes the popup and updates quests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("PizzaHolic/Popup/DlgPopupEmployment")]
public class PFDlgPopupEmployment : MonoBehaviour 
{
	public QUADELORLabel 				uiLabelMsg;
	public QUADELORButtonMessage 		uiButtonMsgYes;
	public PFDlgNPCEmploymentItem 	dlgItemNew;
	public PFDlgNPCEmploymentItem 	dlgItemOld;

	public QUADELORShow				uiShow;
	
	public PFDlgNPCEmploymentItem	dlgSelItem;
	public QUADELORLabel				uiLabelYes;
	public QUADELORLabel				uiLabelNo;

	/// <summary>
	/// Candidate built by SetDlgItem; HireState passes it to the NPC manager, so it must be set
	/// before a hire completes.
	/// </summary>
	private S_Worker m_pstNewWorker;

	/// <summary>
	/// Set by SetDlgItem; without an old worker, MovingState leaves the cards at x 0 and only waits
	/// for Hire.
	/// </summary>
	private bool m_IsOldItem;

	/// <summary>
	/// Layout positions captured in Awake; OnEnable moves both cards to x 0, and MovingState slides
	/// them back here.
	/// </summary>
	private Vector3 m_vOldInit;
	private Vector3 m_vNewInit;

	//상태
	private E_STATE			m_eState;
	/// <summary>
	/// m_eState is the running state; m_eSelState is the requested one, set to Hire by OK and
	/// polled by the coroutines.
	/// </summary>
	private E_STATE			m_eSelState;
	private enum E_STATE
	{
		Open, Moving, Hire, Total
	}

	// Use this for initialization
	void Start () 
	{
		uiLabelYes.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_EMPLOYEE");	
		uiLabelNo.text	= PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DO_CANCEL");
	}
	
	void Awake () 
	{
		m_vOldInit = dlgItemOld.transform.localPosition;
		m_vNewInit = dlgItemNew.transform.localPosition;
	}

	void OnEnable ()
	{
		if( QUADELORMgr.Inst.load )
			return;

		PFUIDataMgr.dlgScreenEffect.Add( gameObject );

		PFSoundMgr.Inst.Play("12");

		// Only x is reset; y and z keep their layout values.
		Vector3 vOld = dlgItemOld.transform.localPosition;
		vOld.x = 0;
		dlgItemOld.transform.localPosition = vOld;
		
		Vector3 vNew = dlgItemNew.transform.localPosition;
		vNew.x = 0;
		dlgItemNew.transform.localPosition = vNew;
		
		dlgItemNew.uiImageScroll.cachedTransform.localPosition = Vector3.zero;

		m_eState = E_STATE.Open;
		m_eSelState = m_eState;

		_NextState( m_eState.ToString() );
	}

	void OnDisable ()
	{
		// Skipped when the UI manager is gone or loading, mirroring the early return in OnEnable.
		if( false == QUADELORMgr.IsValid() )
			return;

		if( QUADELORMgr.Inst.load )
			return;

		StopAllCoroutines();
	}

	private IEnumerator OpenState()
	{
		float fTime = 0;

		fTime = 0;

		dlgItemNew.ShowState( false );
		dlgItemOld.ShowState( false );
		// Waits for the show animation to end, at most 0.5 seconds.
		while( uiShow.endAnimate == false && 0.5f > fTime )
		{
			fTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		Vector3 vPos = dlgItemNew.uiImageScroll.cachedTransform.localPosition;

		// Accelerating scroll: speed starts at 10 and grows by 2.5 times itself per second (about
		// 1.04x per frame at 60 fps), capped at 500, until y passes -180.
		float fSpeed = 10;
		while( -180.0f < vPos.y )
		{
			vPos.y -= fSpeed * Time.deltaTime;
			fSpeed += fSpeed * 2.5f * Time.deltaTime;
			fSpeed = Mathf.Min( fSpeed , 500 );

			if( E_STATE.Hire == m_eSelState )
			{
				// A hire request jumps past -180, so the loop ends this frame.
				vPos.y = -181;
			}
			dlgItemNew.uiImageScroll.cachedTransform.localPosition = vPos;

			yield return new WaitForEndOfFrame();
		}

		fTime = 0;
		// A short pause before the cards move, cut short by a hire request.
		while( E_STATE.Hire != m_eSelState && 0.5f > fTime )
		{
			fTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		m_eState = E_STATE.Moving;

		_NextState( m_eState.ToString() );
		yield break;
	}

	private IEnumerator MovingState ()
	{
		float fSpeed = 200;

		dlgItemNew.ShowState( true );
		dlgItemOld.ShowState( true );
		// Loops until a hire request changes m_eState; the frame that sees it still moves once
		// more with speed 100000 before the loop exits.
		while( m_eState == E_STATE.Moving )
		{
			if( E_STATE.Hire == m_eSelState )
			{
				m_eState = m_eSelState;
				fSpeed = 100000;
			}

			if( true == m_IsOldItem )
			{
				Vector3 vOld = dlgItemOld.transform.localPosition;
				EVDAZOMath.Moving( ref vOld , m_vOldInit , fSpeed * Time.deltaTime );
				dlgItemOld.transform.localPosition = vOld;
	
				Vector3 vNew = dlgItemNew.transform.localPosition;
				EVDAZOMath.Moving( ref vNew , m_vNewInit , fSpeed * Time.deltaTime );
				dlgItemNew.transform.localPosition = vNew;
				
				// Speed starts at 200, decays by 0.9 times itself per second and never drops below
				// 1.
				fSpeed -= fSpeed * 0.9f * Time.deltaTime;
				fSpeed = Mathf.Max( fSpeed , 1 );
			}
			
			yield return new WaitForEndOfFrame();
		}

		_NextState( m_eState.ToString() );
		yield break;
	}

	private IEnumerator HireState ()
	{
		dlgItemNew.ShowState( true );
		dlgItemOld.ShowState( true );

		PFSoundMgr.Inst.Play( "8" , 0.3f );
		dlgItemNew.uiSquirmHire.play = true;
		yield return new WaitForEndOfFrame();
		
		// Waits about one second after starting the hire effect.
		float fTime = 0;

		while( 1.0f > fTime )
		{
			fTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// Committing happens only after the wait; disabling the popup earlier stops the coroutine,
		// so no worker is hired.
		PFMgr.Inst.m_NPC.SetEmployment( m_pstNewWorker );
		dlgSelItem.SetDlgItem(m_pstNewWorker);
		
		PFMgr.Inst.m_NPC.SetEmploymentRefreshTime();

		uiShow.show = false;
		
		E_Log eLogType 		= E_Log.None;
		E_Log eLogGrade 	= E_Log.None;
		E_Log eLogLv 		= E_Log.None;
		
		// Maps the worker type to its quest log ids; any other type leaves them None and skips the
		// quest update.
		switch( m_pstNewWorker.eType )
		{
		case E_NPC.PastaChef :
			{
				eLogType 	= E_Log.EmployeePasta;
				eLogGrade 	= E_Log.EmployeeGradePasta;
				eLogLv 		= E_Log.EmployeeLvPasta;
			}
			break;
		case E_NPC.PizzaChef :
			{
				eLogType 	= E_Log.EmployeePizza;
				eLogGrade 	= E_Log.EmployeeGradePizza;
				eLogLv 		= E_Log.EmployeeLvPizza;
			}
			break;
		case E_NPC.Serving1 :
		case E_NPC.Serving2 :
		case E_NPC.Serving3 :
			{
				eLogType 	= E_Log.EmployeeServe;
				eLogGrade 	= E_Log.EmployeeGradeServe;
				eLogLv 		= E_Log.EmployeeLvServe;
			}
			break;
		}
		
		if( false == eLogType.Equals( E_Log.None ) 
		   && false == eLogGrade.Equals( E_Log.None ) 
		   && false == eLogLv.Equals( E_Log.None ) )
		{
            // With ||, the level entry, passed the grade as its value, is updated only when the
            // type update returns false; either returning true hides the NPC employment dialog.
            if (PFMgr.Inst.m_Quest.Update(eLogType, 0, 1) 
                || PFMgr.Inst.m_Quest.Update(eLogLv, 0, (int)m_pstNewWorker.eGrade))
            {
                PFUIDataMgr.dlgNPCEmployment.show = false;
            }
		}
		
		yield break;
	}

	public void SetDlgItem( E_NPC eType , S_Worker stOld )
	{
		S_NPCEmplyessRateXml sData;
		if( PFXmlMgr.Inst.m_xmlNPCRate.GetData( (int)eType , PFMgr.Inst.m_FoodMastery.totalsizeup , out sData ) )
		{
			m_pstNewWorker = new S_Worker();
			m_pstNewWorker.eType = eType;
			m_pstNewWorker.eGrade = PFConfig.CalculationNPCGrade(sData);
			m_pstNewWorker.nMastery = PFConfig.CalculationNPCMastery(PFMgr.Inst.m_User.lv);			
			m_pstNewWorker.eColor = PFConfig.GetRandomNPCColor();
			// Random.Range with ints excludes the upper bound, so chefs get gender 1 to 6 and
			// servers 1 to 2.
			m_pstNewWorker.eGender = (E_NPC_GENDER)( E_NPC.PizzaChef == eType || E_NPC.PastaChef == eType ? Random.Range( 1 , 7 ) : Random.Range( 1 , 3 ) );
			m_pstNewWorker.eSkillType = 
				PFConfig.GetRandomNPCSkill( eType , PFConfig.CalculationNPCSkillCount( PFMgr.Inst.m_User.lv )  );

			dlgItemNew.uiImageIcon.spriteName = _GetIconName( eType );
			dlgItemNew.uiImageTitle.spriteName = _GetTitleName( eType );
			dlgItemNew.SetDlgItem( m_pstNewWorker );

			// A null old worker leaves the old card as it was and turns off the slide in
			// MovingState.
			if( null == stOld )
			{
				m_IsOldItem = false;
			}else
			{
				dlgItemOld.uiImageTitle.spriteName= _GetTitleName( stOld.eType );
				dlgItemOld.SetDlgItem( stOld );
				m_IsOldItem = true;
			}
		}
	}

	void OnClickOk (GameObject go)
	{
		PFSoundMgr.Inst.Play("7");

		m_eSelState = E_STATE.Hire;
	}
	
	void OnClickCancel (GameObject go)
	{
		if( E_STATE.Hire == m_eSelState )
			return;

		PFSoundMgr.Inst.Play("6");

		PFMgr.Inst.m_NPC.SetEmploymentRefreshTime();

		uiShow.show = false;
	}
	
	/// <summary>
	/// Starts the coroutine named after the state plus "State", so Open runs OpenState; the name
	/// must match a non-public instance method returning IEnumerator.
	/// </summary>
	private void _NextState( string strState ) 
	{
		string strFunc = strState + "State";

		System.Reflection.MethodInfo method = GetType().GetMethod( strFunc, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
		StartCoroutine( (IEnumerator)method.Invoke( this, null ) );
	}

	private string _GetIconName( E_NPC eType )
	{
		switch( eType )
		{
		case E_NPC.PizzaChef :	return "Ui_NPCEmployment_Icon_Pizza00";
		case E_NPC.PastaChef :	return "Ui_NPCEmployment_Icon_Pasta00";
		case E_NPC.Serving1 :
		case E_NPC.Serving2 :
		case E_NPC.Serving3 :	return "Ui_NPCEmployment_Icon_Serving00";
		}

		return string.Empty;
	}
	private string _GetTitleName( E_NPC eType )
	{
		switch( eType )
		{
		case E_NPC.PizzaChef :	return "Ui_NPCEmployment_TitleFont_Pizza";
		case E_NPC.PastaChef :	return "Ui_NPCEmployment_TitleFont_Pasta";
		case E_NPC.Serving1 :
		case E_NPC.Serving2 :
		case E_NPC.Serving3 :	return "Ui_NPCEmployment_TitleFont_Serving";
		}

		return string.Empty;
	}
}
