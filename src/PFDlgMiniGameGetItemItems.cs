/*
 * Holds one falling item's sprite, score and speed; Create rolls 0 to 9999 against bombrate to
 * make a GetItemBomb worth -1 to -3, otherwise a GetItemPoivron worth 1 or a GetItemTomato worth
 * 2.
 */
using UnityEngine;

public class PFDlgMiniGameGetItemItems : MonoBehaviour
{
	private QUADELORImage uiImage;

	private int m_nLv = 1;
	private int m_nScore;
	private float m_fSpeed;
	private float m_fBombRate;

	public float bombrate
	{
		set { m_fBombRate = value; }
		get { return m_fBombRate; }
	}
	public QUADELORImage image
	{
		get { return uiImage; }
	}
	public int score
	{
		get { return m_nScore; }
	}
	public float speed
	{
		set { m_fSpeed = value; }
		get { return m_fSpeed; }
	}
	public int lv
	{
		set {
			m_nLv = value;
			// Adds a random bonus to the speed: at level 2 it is between 5 and 44, since the int
			// overload excludes the upper bound.
			m_fSpeed += Random.Range( 5*(m_nLv-1), 25*m_nLv-5 );
		}
		get { return m_nLv; }
	}

	public void Create()
	{
		string[] name = {
							"GetItemPoivron",
							"GetItemTomato",
							"GetItemBomb" };

		if( null == uiImage )
		{
			uiImage = gameObject.AddComponent<QUADELORImage>();
		}
		uiImage.atlas = PFResource.FindAtlas("A_MiniGame");

		int nRand = Random.Range( 0, 10000 );
		int nRand2 = 0;
		if( nRand < m_fBombRate )
		{
			nRand2 = 2;
			// The upper bound is exclusive, so a bomb scores -1, -2 or -3.
			m_nScore = -Random.Range( 1, 4 );
		}
		else if( nRand < m_fBombRate+(10000-m_fBombRate)*0.8f )
		{
			nRand2 = 0;
			m_nScore = 1;
		}
		else
		{
			nRand2 = 1;
			m_nScore = 2;
		}

		uiImage.spriteName = name[nRand2];
		uiImage.MakePixelPerfect();
	}
}
