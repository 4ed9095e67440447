using UnityEngine;

public class PFMgrRandom
{
	/// <summary>
	/// Each timer is built with its own range argument; the mini-game timer uses 10 and the rest
	/// use 100.
	/// </summary>
	public SIXRandom m_randomSeatGuide;		// 웨이팅 고객 안내 타이밍
	public SIXRandom m_randomClear;			// 잡동사니 등장 타이밍
	public SIXRandom m_randomMiniGame;		// 미니게임 고객 발생 타이밍
	public SIXRandom m_randomRunNPC;		// NPC 달리기를 할 때 트리거가 어떻게 작동할 것인지
	public SIXRandom m_randomGroupNPC;		// 단체 NPC를 몇 명씩 올 것인지?
	public SIXRandom m_randomPeople;		// 단체 NPC 시연 연출

	public PFMgrRandom()
	{
		m_randomSeatGuide	= new SIXRandom( 100);
		m_randomClear		= new SIXRandom( 100);
		m_randomMiniGame	= new SIXRandom(  10);
		m_randomRunNPC		= new SIXRandom( 100);
		m_randomGroupNPC	= new SIXRandom(100);
		m_randomPeople		= new SIXRandom(100);
	}

}
