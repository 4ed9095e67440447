/*
 * Shows a dialog for a food type: SetType swaps the title sprite by E_FOOD_TYPE and resizes it,
 * and each single-touch press advances the NPC sprite by one frame, wrapping to the motion's first
 * frame after its last.
 */
using UnityEngine;

public class PFDlgMiniGameNone : MonoBehaviour 
{
	public QUADELORShow uiShow;
	public QUADELORImage uiImageType;
	public QUADELORSprite m_sprNPC;

	void Start ()
	{	
	}

	void Awake()
	{
		transform.position = EVDAZOMath.GetPosition2Camera( 800f, 480f, transform.position, PFConfig.m_fSrcCameraWidth );
		uiShow.startposz = transform.localPosition.y;
		uiShow.endposz = transform.localPosition.y-200f;
	}
	
	public void OnPressGame(GameObject go)
	{
		// Presses made with more than one touch are ignored.
		if( 1 < Input.touchCount ) return;

		// With a motion spanning frames 2 to 5, a press at frame 5 goes back to 2.
		if( m_sprNPC.selFrame+1 > m_sprNPC.motions[m_sprNPC.selMotion].endFrame )
		{
			m_sprNPC.selFrame = m_sprNPC.motions[m_sprNPC.selMotion].beginFrame;
		}
		else
		{
			m_sprNPC.selFrame = m_sprNPC.selFrame + 1;
		}
	}

	public void ShowWindow( bool IsShow )
	{
		uiShow.show = IsShow;
	}
	
	public void SetType( E_FOOD_TYPE eType )
	{
		switch( eType )
		{
		case E_FOOD_TYPE.E_FOOD_PIZZA:
			uiImageType.spriteName = "Ui_MainFood_Pizza_Bg_Deco_TitleName";
			break;
		case E_FOOD_TYPE.E_FOOD_PASTA:
			uiImageType.spriteName = "Ui_MainFood_Pasta_Bg_Deco_TitleName";
			break;
		case E_FOOD_TYPE.E_FOOD_CHEESE:
			uiImageType.spriteName = "Ui_Instant_Cheese_Bg_Deco_TitleName";
			break;
		case E_FOOD_TYPE.E_FOOD_DOUGH:
			uiImageType.spriteName = "Ui_Instant_Dough_Bg_Deco_TitleName";
			break;
		case E_FOOD_TYPE.E_FOOD_MEAT:
			uiImageType.spriteName = "Ui_Instant_Meet_Bg_Deco_TitleName";
			break;
		case E_FOOD_TYPE.E_FOOD_SOURCE:
			uiImageType.spriteName = "Ui_Instant_Source_Bg_Deco_TitleName";
			break;
		// Unlisted types keep the previous sprite but still resize it.
		default:
			break;
		}
		uiImageType.MakePixelPerfect();
	}
}
