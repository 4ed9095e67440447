/*
 * Parses food part records keyed by dwFoodID. It also gathers every image name used into
 * hashImage, and the IDs of foods that have a dish into m_listKeys for random picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXmlPartsFood : SIXXmlStreamParser
{
	Dictionary<int, S_PartsFoodXml> m_hashList;
	Dictionary<string, int> m_hashImage;
	/// <summary>
	/// Used as a set of names; every value is 0.
	/// </summary>
	public Dictionary<string, int> hashImage { get { return m_hashImage; } }
		
	List<int>	m_listKeys;
	
	public PFXmlPartsFood()
	{	
		m_hashList = new Dictionary<int, S_PartsFoodXml>();
		m_hashImage = new Dictionary<string, int>();
		m_listKeys = new List<int>();
		
		SetCallback(new FuncNode(OnCallback));
	}
	
	~PFXmlPartsFood()
	{
		m_hashList.Clear();
	}

	public bool GetData(int nID, out S_PartsFoodXml stData)
	{
		return m_hashList.TryGetValue(nID, out stData);
	}
	
	/// <summary>
	/// Picks uniformly among m_listKeys (Random.Range with int arguments excludes the upper bound)
	/// and returns 0 when no food has a dish.
	/// </summary>
	public int GetRandomFood()
	{
		if( 0 >= m_listKeys.Count )
			return 0 ;
		
		int nRand = Random.Range(0,m_listKeys.Count) ;	
		return m_listKeys[nRand] ;
	}
	
	public void OnCallback(SIXXmlStreamParser xml)
	{
		S_PartsFoodXml data = new S_PartsFoodXml() ;
		
		data.dwFoodID = GetItem_Int("dwFoodID");
		data.nImageCnt = GetItem_Int("nImageCnt");
		data.strAtlas = GetItem_Str("strAtlas") ;
		data.strImage = new string[data.nImageCnt];
		data.eType = new E_AniType[data.nImageCnt];
		data.nAnimationID = new int[data.nImageCnt];
		
		// Field names are one-based: with nImageCnt 2 it reads strImage1, eType1 and
		// nAnimationID1, then strImage2 and so on.
		for(int j=0; j<data.strImage.Length; ++j)
		{
			data.strImage[j] = GetItem_Str("strImage" + (j+1));
			data.eType[j] = (E_AniType)GetItem_Int("eType" + (j+1));
			data.nAnimationID[j] = GetItem_Int("nAnimationID" + (j+1));

			// Index assignment, unlike Add, accepts an image name already recorded by an earlier
			// food.
			m_hashImage[data.strImage[j]] = 0;
		}
		
		data.strDish = GetItem_Str("strDish");
		data.strCookFan = GetItem_Str("strCookFan");
		m_hashImage[data.strDish] = 0 ;

		m_hashList.Add(data.dwFoodID, data);
		
		// Only foods whose strDish is not the text "0" can be chosen by GetRandomFood.
		if( "0" != data.strDish )
			m_listKeys.Add(data.dwFoodID) ;		
	}
}
