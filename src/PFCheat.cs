/*
 * Lets other code request a mini-game or its tutorial through write-only properties, with the
 * request applied on the next Update. Each setter raises its flag only when the value changes, so
 * repeating a value does nothing. Unlike the other singletons here, Inst leaves a new instance
 * enabled, so Update runs.
 */
using UnityEngine;

public class PFCheat : MonoBehaviour {
	
	private static PFCheat g_Instance = null;
    public static PFCheat Inst {
        get{
            if(null == g_Instance){
                if(null == (g_Instance = FindObjectOfType(typeof(PFCheat)) as PFCheat)){
                    GameObject obj = new GameObject("[Cheat Code]");
                    g_Instance = obj.AddComponent(typeof(PFCheat)) as PFCheat;
                }
            }
            return g_Instance;
        }
    }
	#region Private Var
	private bool		m_IsChanged = false;
	private bool		m_IsChangedT = false;
	private E_MiniGame	m_eMiniGame = E_MiniGame.Total;
	private E_MiniGame	m_eMiniGameT = E_MiniGame.Total;
	#endregion
	#region Cheat Code
	public E_MiniGame	miniGame
	{
		set{	if( m_eMiniGame != value ){	m_IsChanged = true; } m_eMiniGame = value; }
	}
	
	public E_MiniGame	miniGameT
	{
		set{	if( m_eMiniGameT != value ){	m_IsChangedT = true; } m_eMiniGameT = value; }
	}
	#endregion
	#region MonoBehaviour
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( m_IsChanged == true )
		{
			// Total serves as the "close" request; any other value opens that mini-game.
			if( m_eMiniGame == E_MiniGame.Total )
			{
				PFMgr.Inst.m_MiniGame.CloseMiniGame();
			}
			else
			{
				PFMgr.Inst.m_MiniGame.IsShowMiniGame( m_eMiniGame, E_FOOD_TYPE.E_FOOD_TOTAL, null, true );
				PFMgr.Inst.m_MiniGame.ShowMiniGame(false);
			}
			m_IsChanged = false;
		}
		
		if( m_IsChangedT == true )
		{
			PFMgr.Inst.m_MiniGame.ShowMGTutorial( m_eMiniGameT );
			m_IsChangedT = false;
		}
	}
	
	public void Load () {
	}
	#endregion
}
