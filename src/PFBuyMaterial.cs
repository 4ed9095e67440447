using UnityEngine;

public class PFBuyMaterial {

	/// <summary>
	/// Writes the rounded-up money and cash value of nAmount units. A negative amount returns
	/// without touching vcMoney or vcCash. An unknown ID or an unlisted type writes 0.
	/// </summary>
	public static void BuyMaterial( int nMaterialID, SIXValueCrypt vcMoney, SIXValueCrypt vcCash, int nAmount )
	{
		// 아이템 구입을 밖에 표시하기 때문에 재화 옆 마이너스 기능은 필요 없음
		if( nAmount < 0 )
		{
			return;
		}
		
		float fMoney = 0f;
		float fCash = 0f;

		S_MATERIAL stMaterialXml;
		if( true == PFXmlMgr.Inst.m_xmlMaterial.GetData( nMaterialID, out stMaterialXml ) )
		{
			switch( stMaterialXml.nLinkID )
			{
			case (int)E_MATERIAL_TYPE.plant:		// 식물
				{
					// 작물은 업그레이드 비용을 제외하고 수확했을 때 얻는 유료 재화를 보여줌(얻을 수 있는 최대치 표시)
					_BuyMaterialPlant( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;

			case (int)E_MATERIAL_TYPE.tree_food:	// 나무 음식
			case (int)E_MATERIAL_TYPE.sea_food:		// 바다 음식
			case (int)E_MATERIAL_TYPE.pig_food:		// 돼지 먹이
			case (int)E_MATERIAL_TYPE.amy_food:		// 애미의 특식
				{
					// 건물은 생산할때 무료 재화가 마이너스 임으로 유료 재화만 보여주도록 함
					_BuyMaterialInstant( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;

			case (int)E_MATERIAL_TYPE.chocooking:		// 초코섬
			case (int)E_MATERIAL_TYPE.library:		// 똑똑한 너구리 도서관
				{
					_BuyMaterialShop( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;
			}

		}

		// Rounds up, so 12.1 becomes 13.
		vcMoney.value = Mathf.CeilToInt(fMoney);
		vcCash.value = Mathf.CeilToInt(fCash);
	}
	
	/// <summary>
	/// Same dispatch as BuyMaterial, but it adds to the caller's floats without rounding, so
	/// fractions survive the recursion over ingredients.
	/// </summary>
	private static void _BuyMaterial( int nMaterialID, ref float fMoney, ref float fCash, int nAmount )
	{
		S_MATERIAL stMaterialXml;
		if( true == PFXmlMgr.Inst.m_xmlMaterial.GetData( nMaterialID, out stMaterialXml ) )
		{
			switch( stMaterialXml.nLinkID )
			{
			case (int)E_MATERIAL_TYPE.plant:		// 식물
				{
					// 작물은 업그레이드 비용을 제외하고 수확했을 때 얻는 유료 재화를 보여줌(얻을 수 있는 최대치 표시)
					_BuyMaterialPlant( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;

			case (int)E_MATERIAL_TYPE.tree_food:	// 나무 음식
			case (int)E_MATERIAL_TYPE.sea_food:		// 바다 음식
			case (int)E_MATERIAL_TYPE.pig_food:		// 돼지 먹이
			case (int)E_MATERIAL_TYPE.amy_food:		// 애미의 특식
				{
					// 건물은 생산할때 무료 재화가 마이너스 임으로 유료 재화만 보여주도록 함
					_BuyMaterialInstant( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;

			case (int)E_MATERIAL_TYPE.chocooking:		// 초코섬
			case (int)E_MATERIAL_TYPE.library:		// 똑똑한 너구리 도서관
				{
					_BuyMaterialShop( stMaterialXml, ref fMoney, ref fCash, nAmount );
				}
				break;
			}

		}
	}
	// 식물
	private static void _BuyMaterialPlant( S_MATERIAL stMaterialXml, ref float fMoney, ref float fCash, int nAmount )
	{
		// This is a per-unit value times the amount: a harvest price of 30 with nAmount 3 and a
		// request of 2 gives 20. A zero nAmount in the data yields infinity, not an exception.
		fMoney = fMoney + ( PFConfig.GetPlantHarvestPrice( stMaterialXml.nPrice ) / (float)stMaterialXml.nAmount )*nAmount;
		// 11(17500)번재화 주는건 확실한데 10번 재화에도 팔고 나면 얼마나 주는지 재화컴포넌트에 의해서 추가됨
		fCash = fCash + ( PFConfig.GetTime2Cash( stMaterialXml.nRegenTime ) / (float)stMaterialXml.nAmount )*nAmount;
	}
	
	// 건물
	private static void _BuyMaterialInstant( S_MATERIAL stMaterialXml, ref float fMoney, ref float fCash, int nAmount )
	{
		S_FOODLIST stFoodListXml;
		if(true == PFXmlMgr.Inst.m_xmlFoodList.GetData( stMaterialXml.dwItemID, out stFoodListXml ) )
		{
			// Each ingredient is valued recursively, then scaled from the recipe yield to the
			// request. An ingredient worth 40 with yield 4 and a request of 2 adds 20. Recipes
			// must not contain themselves.
			for( int i = 0; i < stFoodListXml.nReqMaterialCnt; ++i )
			{
				// Reset for each ingredient, so every ingredient is scaled exactly once.
				float fReturnMoney = 0f;
				float fReturnCash = 0f;
				
				// 재귀 호출로 BreadID를 통해 아이템 재료들을 구해옴
				_BuyMaterial( stFoodListXml.nReqMaterialID[i], ref fReturnMoney, ref fReturnCash, stFoodListXml.nReqMaterialAmount[i] );

				fMoney += ( fReturnMoney / stMaterialXml.nAmount ) * nAmount;
				fCash += ( fReturnCash / stMaterialXml.nAmount ) * nAmount;
			}

			// 초코레이션은 인스턴트 이지만 시간 재화 환산이 가치가 있음
			fCash = fCash + ( PFConfig.GetTime2Cash( stFoodListXml.nCookTime ) / (float)stMaterialXml.nAmount ) * nAmount;
		}
	}
	
	// 초코숍, 초코섬과 달리 구입한 재화만큼 적립하는 서버적용을 받지 않음으로 재화 환산이 필수
	private static void _BuyMaterialShop( S_MATERIAL stMaterialXml, ref float fMoney, ref float fCash, int nAmount )
	{
		fMoney = fMoney + ( stMaterialXml.nPrice / (float)stMaterialXml.nAmount ) * nAmount;
		fCash = fCash + ( PFConfig.GetTime2Cash( stMaterialXml.nRegenTime ) / (float)stMaterialXml.nAmount ) * nAmount; 
	}
}
