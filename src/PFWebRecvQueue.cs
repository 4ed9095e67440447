/*
 * Holds server replies until they can be run in sequence order, and turns each reply's flat string
 * list into data in the game's managers. AddQueue stores a reply with its sequence number, values
 * and handler, and keeps m_listRecv sorted with the highest sequence first. Each OnProcess call
 * then runs and removes the tail entry, which has the lowest sequence. The handlers below are
 * those callbacks: each one walks values in fixed-width records and writes the fields into a
 * PFMgr.Inst manager, and most then call that manager's LoadComplete. In the handlers that check
 * it, amount only decides whether values are read at all, and the loops themselves run on
 * values.Length.
 */
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
using System;


public class PFWebRecvQueue
{
	/// <summary>
	/// ゲームサーバー接続によるロード画面 用
	/// </summary>
	private int m_nReqCount = 0;
	
	/// <summary>
	/// Plain read/write access to m_nReqCount; nothing else in this class changes the counter.
	/// </summary>
	public int reqCount
	{
		get	{ return m_nReqCount; }
		set { m_nReqCount = value; }
	}

	/// <summary>
	/// Number of replies queued and not yet run by OnProcess.
	/// </summary>
	public int count
	{
		get{ return m_listRecv.Count; }
	}
	
	/// <summary>
	/// 受け取った順番を発行
	/// </summary>
	
	public List<S_Queue> m_listRecv = new List<S_Queue>();

	/// <summary>
	/// ToArray copies the list into a new array, so later changes to listValue don't reach the
	/// queued entry. The list is re-sorted with CompSort after every add. List.Sort is not stable,
	/// so two entries with the same nSeq may run in either order.
	/// </summary>
	public void AddQueue(int nSeq, int nAmount, List<string> listValue, OnFunc func)
	{
		S_Queue stQueue = new S_Queue();
		stQueue.nSeq		= nSeq;
		stQueue.amount		= nAmount;
		stQueue.values		= listValue.ToArray();
		stQueue.callback 	= func;
		
		m_listRecv.Add(stQueue);
		
		m_listRecv.Sort(new CompSort());
	}
	
	/// <summary>
	/// The list is sorted high to low, so the last index holds the smallest nSeq. Example: adding
	/// seqs 3, 1, 2 leaves [3, 2, 1], and three calls run 1, then 2, then 3. It returns false after
	/// handling one entry and true only when the list is empty, so a caller loops until it gets
	/// true. An entry with a null callback is still removed.
	/// </summary>
	public bool OnProcess()
	{
		if( 0 < m_listRecv.Count )
		{
			int nIndex = m_listRecv.Count-1;
			S_Queue stQueue = m_listRecv[nIndex];

			if( stQueue.callback != null )
			{
				stQueue.callback(stQueue);
			}
			
			// Removal happens after the callback returns; if the callback throws, the entry stays
			// at the tail and is picked again on the next call.
			m_listRecv.RemoveAt(nIndex);
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Records of three: food ID, amount, mastery, each passed to SetMasteryTotal. LoadComplete
	/// runs even when amount is 0.
	/// </summary>
	public void FoodMasteryInfoSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nFoodID		= stQueue.values[nCurIndex++].TryToParserInt();
				int nAmount		= stQueue.values[nCurIndex++].TryToParserInt();
				int nMastery	= stQueue.values[nCurIndex++].TryToParserInt();
				
				// 음식 숙련도
				PFMgr.Inst.m_FoodMastery.SetMasteryTotal(nFoodID, nAmount, nMastery);
			}
		}
		
		PFMgr.Inst.m_FoodMastery.LoadComplete();		
	}
	
	/// <summary>
	/// One parsed placement, paired with its item XML row and whether the piece may rotate.
	/// </summary>
	public struct S_Load { public S_Place stPlace; public S_ItemXML stItem; public bool IsRotate; }
	/// <summary>
	/// One bucket per item type, indexed by (int)E_ITEM_TYPE, so each type's cast value must be
	/// below 24 or the bucket lookup throws. The buckets are kept between calls and emptied, not
	/// reallocated.
	/// </summary>
	private List<S_Load>[] m_listPlaces = new List<S_Load>[24];

	/// <summary>
	/// Rebuilds the interior in two passes. First every placement is parsed into a per-type bucket;
	/// then the buckets are fed to m_Interior.AddPlace in the fixed order of eOrders, so floors go
	/// in before walls and walls before decorations.
	/// </summary>
	public void InteriorSuccess(S_Queue stQueue)
	{
		// Every bucket is created or emptied here, so the Sort loop later can call Sort on each
		// one without a null check.
		for(int i=0; i<m_listPlaces.Length; i++)
		{
			if( m_listPlaces[i] == null )
			{
				m_listPlaces[i] = new List<S_Load>();
			}
			else
			{
				m_listPlaces[i].Clear();
			}
		}
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			// Records of five: item index, item ID, x, y, direction. Example:
			// "12","3001","4","7","1" gives nItemIndex 12, nId 3001, position (4,7) and direction
			// 1.
			while(nCurIndex < stQueue.values.Length)
			{
				S_Load stLoad = new S_Load();
				stLoad.stPlace.nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				stLoad.stPlace.nId			= stQueue.values[nCurIndex++].TryToParserInt();
				stLoad.stPlace.nX			= stQueue.values[nCurIndex++].TryToParserInt();
				stLoad.stPlace.nY			= stQueue.values[nCurIndex++].TryToParserInt();
				stLoad.stPlace.nDir			= stQueue.values[nCurIndex++].TryToParserInt();

				// A placement whose ID has no XML row is dropped. Its five values were already
				// read, so the next record still lines up.
				if( !PFXmlMgr.Inst.m_xmlItem.GetItem(stLoad.stPlace.nId, out stLoad.stItem) ) continue;

				if( stLoad.stItem.eType == E_ITEM_TYPE.Wall || stLoad.stItem.eType == E_ITEM_TYPE.Floor )
				{
					// Wall and floor entries drop their server index, so they receive a new one
					// from GetIndex when they are placed.
					stLoad.stPlace.nItemIndex = 0;
				}
				// Door, floor, wall, wall decoration and roof pieces are fixed; every other type
				// is marked rotatable.
				if( stLoad.stItem.eType == E_ITEM_TYPE.Door || stLoad.stItem.eType == E_ITEM_TYPE.Floor ||
					stLoad.stItem.eType == E_ITEM_TYPE.Wall || stLoad.stItem.eType == E_ITEM_TYPE.WallDeco ||
					stLoad.stItem.eType == E_ITEM_TYPE.Roof )
				{
					stLoad.IsRotate = false;
				}
				else
				{
					stLoad.IsRotate = true;
				}

				m_listPlaces[(int)stLoad.stItem.eType].Add(stLoad);
					
				// Each positive index overwrites m_Interior.index in turn, so after the loop it
				// holds the last positive index received. Walls and floors don't count here, since
				// their index was set to 0.
				if( 0 < stLoad.stPlace.nItemIndex )
				{
					PFMgr.Inst.m_Interior.index = stLoad.stPlace.nItemIndex;
				}
			}
		}
		
		for(int i=0; i<m_listPlaces.Length; i++)
		{
			// Within each type, placements are added in ascending item ID order (CompPlace).
			m_listPlaces[i].Sort(new CompPlace());
		}

		// 인테리어 
		PFMgr.Inst.m_Interior.LoadComplete();
		
		// m_Interior.LoadComplete has already run before any AddPlace below. A type that is
		// missing from this list is parsed into its bucket but never placed, and its bucket is
		// emptied only at the next call.
		E_ITEM_TYPE[] eOrders = {E_ITEM_TYPE.Floor,
								E_ITEM_TYPE.Wall,
								E_ITEM_TYPE.FloorDeco,
								E_ITEM_TYPE.Door,
								E_ITEM_TYPE.WallDeco,
								E_ITEM_TYPE.Chair,
								E_ITEM_TYPE.Table,
								E_ITEM_TYPE.Tool,
								E_ITEM_TYPE.FoodTable,
								E_ITEM_TYPE.Roof,
								E_ITEM_TYPE.IndoorFloor,
								E_ITEM_TYPE.IndoorWall,
								E_ITEM_TYPE.OutdoorFloor,
								E_ITEM_TYPE.OutdoorFence,
								E_ITEM_TYPE.OutdoorWall,
								E_ITEM_TYPE.OutdoorPlantPot,
								E_ITEM_TYPE.OutdoorDeco };
								
		for(int i=0; i<eOrders.Length; i++)
		{
			List<S_Load> listPlace = m_listPlaces[(int)eOrders[i]];
			if( listPlace != null )
			{
				for(int n=0; n<listPlace.Count; n++)
				{
					int nIndex = listPlace[n].stPlace.nItemIndex;
					// An index of 0 or less, including the zeroed walls and floors, takes the next
					// index from m_Interior.GetIndex().
					if( nIndex <= 0 ) nIndex = PFMgr.Inst.m_Interior.GetIndex();
					PFMgr.Inst.m_Interior.AddPlace(nIndex,
												listPlace[n].stPlace.nId,
												listPlace[n].stPlace.nX,
												listPlace[n].stPlace.nY,
												listPlace[n].stPlace.nDir,
												listPlace[n].stItem.szCrashPos,
												listPlace[n].stItem.nPosInfo,
												listPlace[n].stItem.nCrashSizeX,
												listPlace[n].stItem.nCrashSizeY,
												listPlace[n].IsRotate,
												false);
				}

				listPlace.Clear();
			}
			
			m_listPlaces[(int)eOrders[i]].Clear();
		}
	}

	/// <summary>
	/// The inventory is wiped first, so the reply replaces it. The data comes in pairs of item ID
	/// and count, and LoadCompleteInven runs even when the reply is empty.
	/// </summary>
	public void InteriorInventorySuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_Interior.DeleteAllInven();

		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nId = stQueue.values[nCurIndex++].TryToParserInt();
				int nCt = stQueue.values[nCurIndex++].TryToParserInt();
	
				PFMgr.Inst.m_Interior.AddInven(nId, nCt, false);
			}
		}
		
		PFMgr.Inst.m_Interior.LoadCompleteInven();
	}
	
	/// <summary>
	/// Records of four: rank type, item ID, shop state, date. The date is read with values[i]
	/// without an increment, and the loop's own i++ steps past it. Example: "1","205","2","null"
	/// sets state 2 and new DateTime(0), zero ticks, on the item that FindItem(1, 205) returns.
	/// </summary>
	public void FoodStoreSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			for(int i=0; i<stQueue.values.Length; i++)
			{
				int nRankType		= stQueue.values[i++].TryToParserInt();
				int nID				= stQueue.values[i++].TryToParserInt();
				S_ShopItem stItem = PFMgr.Inst.m_Shop.FindItem(nRankType, nID);
				stItem.eState		= (E_SHOP_STATE)stQueue.values[i++].TryToParserInt();
				stItem.dateTime		 = ( "null" == stQueue.values[i] ) ? new DateTime(0) : stQueue.values[i].TryToParserDate();
			}
		}
		
		PFMgr.Inst.m_Shop.LoadComplete();		
	}
	
	/// <summary>
	/// Records of three: item index, food ID, amount. A record with a zero food ID or zero amount
	/// is skipped and creates no table. The view amount starts equal to the amount.
	/// </summary>
	public void FoodTableSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				
				int nItemIndex		= stQueue.values[nCurIndex++].TryToParserInt();
				int nFoodID			= stQueue.values[nCurIndex++].TryToParserInt();
				int nAmount			= stQueue.values[nCurIndex++].TryToParserInt();
				
				if(nFoodID == 0 || nAmount == 0)
					continue;
				
				int index = PFMgr.Inst.m_FoodTable.AddFoodTable(nItemIndex);				
				PFMgr.Inst.m_FoodTable.listFoodTable[index].nFoodID = nFoodID;
				PFMgr.Inst.m_FoodTable.listFoodTable[index].vcAmount.value = nAmount;			
				PFMgr.Inst.m_FoodTable.listFoodTable[index].vcViewAmount.value = PFMgr.Inst.m_FoodTable.listFoodTable[index].vcAmount.value;
			}
		}
		
		PFMgr.Inst.m_FoodTable.LoadComplete();
	}
	
	/// <summary>
	/// The list is cleared, then rebuilt from records of four: use type, date, and two values. The
	/// date is stored through PFConfig.SetTime2Value. An entry is kept only when GetXmlData finds
	/// XML data for its use type.
	/// </summary>
	public void ItemPeriodSuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_ItemPeirod.listItemPeriod.Clear();
		if( 0 < stQueue.amount )
		{
			int i=0;	
			while(i < stQueue.values.Length)
			{
				S_ItemPeriod stItem = new S_ItemPeriod();
			    stItem.nUseType	 	= stQueue.values[i++].TryToParserInt();
			    DateTime dtTime	 	 	= ( "null" == stQueue.values[i] ) ? new System.DateTime(0) : stQueue.values[i].TryToParserDate();
				// The date read above doesn't move i, so this step moves past the date field.
				++i;
				stItem.vcTime			= PFConfig.SetTime2Value(dtTime);
				
				stItem.vcValue1			= new SIXValueCrypt(stQueue.values[i++].TryToParserInt());
				stItem.vcValue2			= new SIXValueCrypt(stQueue.values[i++].TryToParserInt());
				if( PFMgr.Inst.m_ItemPeirod.GetXmlData((E_ITEM_USE)stItem.nUseType, ref stItem.stXml, ref stItem.stUseXml) )
				{
					PFMgr.Inst.m_ItemPeirod.listItemPeriod.Add(stItem);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroy empties the mailbox first, so the reply replaces it. Records of six: two strings
	/// passed as they are, two ints, a date, and the mail type. The new-mail icon is set when
	/// hashItem is not empty afterwards; this method never turns it off.
	/// </summary>
	public void MailInfoSuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_Mail.Destroy();
		
		if( 0 < stQueue.amount )
		{
			for(int i=0; i<stQueue.values.Length; i += 6)
			{
				PFMgr.Inst.m_Mail.Add(	stQueue.values[i],
										stQueue.values[i+1],
										stQueue.values[i+2].TryToParserInt(),
										stQueue.values[i+3].TryToParserInt(),
										("null" == stQueue.values[i+4] ) ? new DateTime(0) : stQueue.values[i+4].TryToParserDate(),
										(PFMgrMail.E_TYPE)stQueue.values[i+5].TryToParserInt());
			}
			
			if( 0 < PFMgr.Inst.m_Mail.hashItem.Count )
			{
				PFUIDataMgr.dlgMainUI.SetNewIcon(PFDlgMainUI.E_NEW.Mail, true);
			}
		}
	}
	
	/// <summary>
	/// Records of four. The second and third fields reach AddInterior in swapped order: values[i+2]
	/// is the second argument and values[i+1] the third.
	/// </summary>
	public void PeriodInteriorInfoSuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_ItemPeirod.listInterior.Clear();
		
		if( 0 < stQueue.amount )
		{
			for(int i=0; i<stQueue.values.Length; i += 4)
			{
				PFMgr.Inst.m_ItemPeirod.AddInterior(stQueue.values[i], stQueue.values[i+2].TryToParserInt(),
												stQueue.values[i+1].TryToParserInt(),
												("null" == stQueue.values[i+3] ) ? new DateTime(0) : stQueue.values[i+3].TryToParserDate() );
			}
		}
	}

	/// <summary>
	/// Pairs of food ID and count, passed to AddItem. Unlike the interior inventory, nothing is
	/// cleared first.
	/// </summary>
	public void FoodInventorySuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nId		= stQueue.values[nCurIndex++].TryToParserInt();
				int nCt		= stQueue.values[nCurIndex++].TryToParserInt();
				
				PFMgr.Inst.m_FoodInven.AddItem(nId, nCt);
			}
		}
		
		PFMgr.Inst.m_FoodInven.LoadComplete();
	}
	
	/// <summary>
	/// Records of six: item index, food ID, amount, date, help type, friend index string. The
	/// fields are written onto the entry that m_MainFood.Find(nItemIndex, true) returns.
	/// </summary>
	public void MainFoodToolSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				S_MainFood stMain = PFMgr.Inst.m_MainFood.Find(nItemIndex, true);
				stMain.nItemIndex	= nItemIndex;
				stMain.nFoodID		= stQueue.values[nCurIndex++].TryToParserInt();
				stMain.nAmount		= stQueue.values[nCurIndex++].TryToParserInt();
				stMain.dateTime		 = ( "null" == stQueue.values[nCurIndex] ) ? new DateTime(0) : stQueue.values[nCurIndex].TryToParserDate();
				nCurIndex++;
				
				stMain.eHelpType	= (E_HELP_TYPE)stQueue.values[nCurIndex++].TryToParserInt();
				stMain.strFriendIndex = stQueue.values[nCurIndex++];
			}
		}
		
		PFMgr.Inst.m_MainFood.LoadComplete();
	}
	
	/// <summary>
	/// Records of six: item index, added mastery, upgrade flag (1 is true), date, item ID, free
	/// flag (1 is true).
	/// </summary>
	public void MainFoodToolUpgradeSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				
				int nItemIndex		= stQueue.values[nCurIndex++].TryToParserInt();
				int nAddMastery		= stQueue.values[nCurIndex++].TryToParserInt();
				bool IsUpgrade		= (1 == stQueue.values[nCurIndex++].TryToParserInt()) ? true : false;
				DateTime dateTime	= ( "null" == stQueue.values[nCurIndex] ) ? new DateTime(0) : stQueue.values[nCurIndex].TryToParserDate();
				nCurIndex++;
				
				int nItemID			= stQueue.values[nCurIndex++].TryToParserInt();
				bool IsFree			= (1 == stQueue.values[nCurIndex++].TryToParserInt()) ? true : false;
				
				int nFindIndex = PFMgr.Inst.m_MainFood.FindUpgradeSel(nItemIndex);

				S_ItemXML stXml;
				S_UpdgradeXML stUpgradeXml;
				
				if(false == PFXmlMgr.Inst.m_xmlItem.GetItem(nItemID, out stXml))
					continue;
				
				// The upgrade row key is nAddMastery + nReqCookLv + 2; for example 3 + 5 + 2 gives
				// key 10. If either lookup fails, the record is skipped after all six of its
				// values were read.
				if(false == PFXmlMgr.Inst.m_xmlUpgrade.GetData(nAddMastery + stXml.nReqCookLv + 2, out stUpgradeXml))
					continue;
				
				// An existing slot is overwritten only for a non-free upgrade whose slot
				// FindUpgradeSel found. Free upgrades, and non-free ones without a slot, are added
				// as new entries to listUpgradeFree.
				if(IsFree == false && nFindIndex != -1)
				{
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].nItemIndex = nItemIndex;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].nAddMastery = nAddMastery;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].IsUpgrade = IsUpgrade;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].dateTime = dateTime;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].nItemID = nItemID;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].IsFree = IsFree;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].stXml = stUpgradeXml;
					PFMgr.Inst.m_MainFood.listUpgrade[nFindIndex].nLv = stXml.nReqCookLv;
				}
				else
				{
					//무료 업그레이드
					S_Upgrade stFree = new S_Upgrade();
					
					stFree.nItemIndex = nItemIndex;
					stFree.nAddMastery = nAddMastery;
					stFree.IsUpgrade = IsUpgrade;
					stFree.dateTime = dateTime;
					stFree.nItemID = nItemID;
					stFree.IsFree = IsFree;
					stFree.stXml = stUpgradeXml;
					stFree.nLv = stXml.nReqCookLv;
					
					PFMgr.Inst.m_MainFood.listUpgradeFree.Add(stFree);
					// The list is re-sorted with CompUpgrade after every add.
					PFMgr.Inst.m_MainFood.listUpgradeFree.Sort(PFMgrMainFood.CompUpgrade);
				}
			}
		}
		
		PFMgr.Inst.m_MainFood.LoadComplete();
	}

	/// <summary>
	/// Records of five: item index, food ID, date, friend index, help type. Here the friend index
	/// comes before the help type, the opposite of the main food record. The slot is itemIndex %
	/// 20, so 45 maps to slot 5. C# % keeps the sign, so a negative index would give a negative
	/// slot.
	/// </summary>
	public void InstantFoodToolSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				int nIndex		= nItemIndex % 20;
				PFMgr.Inst.m_Instant.instant[nIndex].nFoodID		= stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_Instant.instant[nIndex].dateTime		 = ( "null" == stQueue.values[nCurIndex] ) ? new DateTime(0) : stQueue.values[nCurIndex].TryToParserDate();
				nCurIndex++;
				PFMgr.Inst.m_Instant.instant[nIndex].strFriendIndex = stQueue.values[nCurIndex++];
				PFMgr.Inst.m_Instant.instant[nIndex].eHelpType =(E_HELP_TYPE)stQueue.values[nCurIndex++].TryToParserInt();
			}
		}
		
		PFMgr.Inst.m_Instant.LoadComplete();
	}
	
	/// <summary>
	/// Each record holds the item index, one value per material slot, the help type and the friend
	/// index; that is 8 values with a freshly made 5-slot array. A missing machine, and a missing
	/// material array, are created before the fields are filled.
	/// </summary>
	public void VendingMachineSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				S_VendingMachine stMachine = PFMgr.Inst.m_VM.Find(nItemIndex);
				if( null == stMachine )
				{
					stMachine = new S_VendingMachine();
					stMachine.nItemIndex = nItemIndex;
					PFMgr.Inst.m_VM.listVM.Add(stMachine);
				}
				
				if( null == stMachine.vcMaterials )
				{
					stMachine.vcMaterials = new SIXValueCrypt[5];
					for(int n=0;n<stMachine.vcMaterials.Length;n++)
					{
						stMachine.vcMaterials[n] = new SIXValueCrypt(0);
					}
				}
				
				for(int n=0;n<stMachine.vcMaterials.Length;n++)
				{
					stMachine.vcMaterials[n].value = stQueue.values[nCurIndex++].TryToParserInt();
				}
				
				stMachine.eHelpType = (E_HELP_TYPE)stQueue.values[nCurIndex++].TryToParserInt();
				stMachine.strFriendIndex = stQueue.values[nCurIndex++];
			}
		}
		
		PFMgr.Inst.m_VM.LoadComplete();
	}
	
	/// <summary>
	/// Record width is 3 + vcMaterials.Length + 1: food ID, amount, date, one value per material,
	/// reward flag. These fields are checked against a real null string, not the text "null", and a
	/// null gives 0 or DateTime(0). enableFood is overwritten for each record, so it reflects only
	/// the last record: it is true when that record's food ID is 0.
	/// </summary>
	public void SaladBarSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				S_DailyFood stFood = PFMgr.Inst.m_DailyFood.Find(nItemIndex);
				if( null == stFood )
				{
					stFood = new S_DailyFood();
					stFood.nItemIndex = nItemIndex;
					PFMgr.Inst.m_DailyFood.listDailyFood.Add(stFood);
				}

				// A null entry yields 0 and nCurIndex still moves on, so the next field reads the
				// following position.
				stFood.nFoodID		= (null == stQueue.values[nCurIndex++]) ? 0 : stQueue.values[nCurIndex-1].TryToParserInt();
				stFood.vcAmount.value = (null == stQueue.values[nCurIndex++]) ? 0 : stQueue.values[nCurIndex-1].TryToParserInt();
				stFood.dateTime		 = (null == stQueue.values[nCurIndex]) ? new DateTime(0) :stQueue.values[nCurIndex].TryToParserDate();
				nCurIndex++;
				
				for(int n=0;n<stFood.vcMaterials.Length;n++)
				{
					stFood.vcMaterials[n].value = (null == stQueue.values[nCurIndex++]) ? 0 : stQueue.values[nCurIndex-1].TryToParserInt();
				}
				
				stFood.IsGetReward = (1 == stQueue.values[nCurIndex++].TryToParserInt()) ? true : false;
				
				PFMgr.Inst.m_DailyFood.enableFood = ( stFood.nFoodID == 0 ) ? true : false;
			}
		}
		
		PFMgr.Inst.m_DailyFood.LoadComplete();
	}
	
	/// <summary>
	/// The counts are reset, then refilled from pairs of two ints passed to SetInAppCount.
	/// </summary>
	public void InAppListSuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_Event.ResetInAppCount();
		
		if( 0 < stQueue.amount)
		{
			for(int i=0; i<stQueue.values.Length; i+=2)
			{
				PFMgr.Inst.m_Event.SetInAppCount(stQueue.values[i].TryToParserInt(), stQueue.values[i+1].TryToParserInt());
			}
		}
	}
	
	/// <summary>
	/// Records of seven: item index, unit position, ID, state, date, help type, friend index. The
	/// plant slot is itemIndex % 60, and nPos picks the unit inside that plant.
	/// </summary>
	public void PlantSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nItemIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				int nIndex		= nItemIndex % 60;
				int nPos		= stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].nID = stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].eState =(E_PLANT_STATE)stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].dateTime		 = ( "null" == stQueue.values[nCurIndex] ) ? new DateTime(0) : stQueue.values[nCurIndex].TryToParserDate();
				nCurIndex++;
				
				PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].eHelpType = (E_HELP_TYPE)stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].strFriendIndex = stQueue.values[nCurIndex++];
				// During the FriendHelp tutorial, if the current friend is a theme friend, the
				// parsed friend index is replaced with "0".
				if( PFMgr.Inst.m_Tutorial.play
				 && PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.FriendHelp
				 && PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index) )
				{
					PFMgr.Inst.m_Plant.plants[nIndex].stUnit[nPos].strFriendIndex = "0";
				}
			}
		}
		
		PFMgr.Inst.m_Plant.LoadComplete();
	}
	
	/// <summary>
	/// Records of ten: grade, type, color, gender, mastery, then five skill slots. Zero skills are
	/// dropped, so skills 3,0,7,0,0 give eSkillType [3, 7]. Workers are appended to listWorker.
	/// </summary>
	public void NPCSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			// One scratch list serves every record and is cleared at the start of each one.
			List<int> m_listSkills = new List<int>();
	
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				S_Worker stNPC =new S_Worker();
				stNPC.eGrade				= (E_NPC_GRADE)stQueue.values[nCurIndex++].TryToParserInt();
				stNPC.eType					= (E_NPC)stQueue.values[nCurIndex++].TryToParserInt();
				stNPC.eColor				= (E_NPC_COLOR)stQueue.values[nCurIndex++].TryToParserInt();
				stNPC.eGender				= (E_NPC_GENDER)stQueue.values[nCurIndex++].TryToParserInt();
				stNPC.nMastery				= stQueue.values[nCurIndex++].TryToParserInt();
				m_listSkills.Clear();
				for(int i=0; i<5; i++)
				{
					int nSkill = stQueue.values[nCurIndex++].TryToParserInt();
					if( nSkill != 0 ) m_listSkills.Add(nSkill); 
				}
				stNPC.eSkillType			= new E_NPC_SKILL[m_listSkills.Count];
				for(int i=0; i<m_listSkills.Count; i++)
				{
					stNPC.eSkillType[i] = (E_NPC_SKILL)m_listSkills[i];
				}

				PFMgr.Inst.m_NPC.listWorker.Add(stNPC);
			}
		}
	}
	
	/// <summary>
	/// Each value is one quest ID, appended to complete.
	/// </summary>
	public void CompleteQuestSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				PFMgr.Inst.m_Quest.complete.Add(stQueue.values[nCurIndex++].TryToParserInt());
			}
		}
		
		PFMgr.Inst.m_Quest.LoadComplete();
	}
	
	public void CompleteQuestVisitSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				PFMgr.Inst.m_Quest.completeVisit.Add(stQueue.values[nCurIndex++].TryToParserInt());
			}
		}
		
		PFMgr.Inst.m_Quest.LoadCompleteVisit();
	}
	
	/// <summary>
	/// Records of three: quest index and two progress values. Both values are always read to keep
	/// records aligned, but only the first nQualifyCnt of them are stored; with nQualifyCnt 1 the
	/// second is discarded. The quest's IsPreComplete comes from IsCompleteQuest, and the quest is
	/// appended to accept.
	/// </summary>
	public void AcceptQuestSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nQuestIndex		= stQueue.values[nCurIndex++].TryToParserInt();
				
				int nFindIndex = PFMgr.Inst.m_Quest.FindQuest(nQuestIndex);
	
				if(nFindIndex != -1)
				{
					for(int i=0;i<2;i++)
					{
						int nReadValue = stQueue.values[nCurIndex++].TryToParserInt();
						
						if(i < PFMgr.Inst.m_Quest.quest[nFindIndex].stXml.nQualifyCnt)
						{
							PFMgr.Inst.m_Quest.quest[nFindIndex].objQuest[i].value = nReadValue;
						}
					}
					PFMgr.Inst.m_Quest.quest[nFindIndex].IsPreComplete = PFMgr.Inst.m_Quest.IsCompleteQuest(nQuestIndex);
					PFMgr.Inst.m_Quest.accept.Add(PFMgr.Inst.m_Quest.quest[nFindIndex]);
				}
				else
				{
					// An unknown quest still has its two values skipped, so the next record lines
					// up.
					nCurIndex += 2;	//패스
				}
					
			}

		}
	}
	
	/// <summary>
	/// Records of four: registration index, market ID, an index string passed as it is, and grade.
	/// </summary>
	public void SocialMarketInfoSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				int nRegIndex	= stQueue.values[nCurIndex++].TryToParserInt();
				int nMarketID	= stQueue.values[nCurIndex++].TryToParserInt();
				string strIndex	= stQueue.values[nCurIndex++];
				int nGrade		= stQueue.values[nCurIndex++].TryToParserInt();
				PFMgr.Inst.m_SocialShop.SetRegItem(nRegIndex, nMarketID, strIndex, nGrade, true);
			}
		}
		
		PFMgr.Inst.m_SocialShop.LoadComplete();
	}
	
	/// <summary>
	/// C# evaluates arguments left to right, so the three reads fill Add's parameters in record
	/// order.
	/// </summary>
	public void AchievementInfoSuccess(S_Queue stQueue)
	{
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				PFMgr.Inst.m_Achievement.Add(	stQueue.values[nCurIndex++].TryToParserInt(),
												stQueue.values[nCurIndex++].TryToParserInt(),
												stQueue.values[nCurIndex++].TryToParserInt() );	
			}
		}
		
		PFMgr.Inst.m_Achievement.LoadComplete();
	}
	
	/// <summary>
	/// amount is not checked here, and exactly 12 values are read: three quests of four fields each
	/// (ID, two targets, completion flag where 1 is true). The arrays are created on first use. The
	/// local copy is written back at the end, so the update lands in m_User whether S_Daily is a
	/// struct or a class.
	/// </summary>
	public void DailyQuestInfoSuccess(S_Queue stQueue)
	{
		S_Daily daily = PFMgr.Inst.m_User.daily;
		int nCurIndex = 0;
		if( null == daily.nQuestID )		daily.nQuestID			= new int[3];
		if( null == daily.nQuestTarget )	daily.nQuestTarget		= new int[3, 2];
		if( null == daily.IsQuestComplete )	daily.IsQuestComplete	= new bool[3];
		
		for(int i=0; i<daily.nQuestID.Length; i++)
		{
			daily.nQuestID[i] = stQueue.values[nCurIndex++].TryToParserInt();
			daily.nQuestTarget[i, 0] = stQueue.values[nCurIndex++].TryToParserInt();
			daily.nQuestTarget[i, 1] = stQueue.values[nCurIndex++].TryToParserInt();
			daily.IsQuestComplete[i] = (1 == stQueue.values[nCurIndex++].TryToParserInt()) ? true : false;
		}
		PFMgr.Inst.m_User.daily = daily;
	}
	
	/// <summary>
	/// The list is cleared, then records of four: character index, nickname, exp, mastery. Grade is
	/// derived from mastery through the cook-level table, and level from exp through the level
	/// table.
	/// </summary>
	public void ThemeFriendInfoSuccess(S_Queue stQueue)
	{
		PFMgr.Inst.m_Friend.listTheme.Clear();
		S_Friend stFriend = new S_Friend();
		if( 0 < stQueue.amount )
		{
			int nCurIndex = 0;
			while(nCurIndex < stQueue.values.Length)
			{
				stFriend.strCharIndex	= stQueue.values[nCurIndex++];
				stFriend.strNickName	= stQueue.values[nCurIndex++];
				stFriend.nExp			= stQueue.values[nCurIndex++].TryToParserInt();
				stFriend.nMastery		= stQueue.values[nCurIndex++].TryToParserInt();
				stFriend.nGrade			= PFXmlMgr.Inst.m_xmlCookLvExp.GetCookLevel(stFriend.nMastery);
				stFriend.nLevel			= PFXmlMgr.Inst.m_xmlLvExp.GetLevel(stFriend.nExp);

				PFMgr.Inst.m_Friend.listTheme.Add(stFriend);
			}
		}
	}

	/// <summary>
	/// One queued reply. nSeq sets the run order, amount gates parsing, values holds every record's
	/// fields flattened in order, and callback is the handler that consumes them.
	/// </summary>
	public class S_Queue
	{
		public int nSeq;
		public OnFunc callback;
		public int amount;
		public string[] values;
	}
	
	/// <summary>
	/// Sorts by nSeq, highest first, so the lowest sequence ends up at the tail where OnProcess
	/// takes it.
	/// </summary>
	public class CompSort : IComparer<S_Queue>
	{
		public int Compare(S_Queue lhs, S_Queue rhs)
		{
			if( lhs.nSeq < rhs.nSeq ) return 1;
			else if( lhs.nSeq > rhs.nSeq ) return -1;
			return 0;
		}
	}
	
	/// <summary>
	/// Sorts placements by ascending item ID.
	/// </summary>
	public class CompPlace : IComparer<S_Load>
	{
		public int Compare(S_Load lhs, S_Load rhs)
		{
			if( lhs.stPlace.nId > rhs.stPlace.nId ) return 1;
			else if( lhs.stPlace.nId < rhs.stPlace.nId ) return -1;
			return 0;
		}
	}
	
	/// <summary>
	/// Handler signature; each of the Success methods above matches it and can be passed to
	/// AddQueue.
	/// </summary>
	public delegate void OnFunc(S_Queue stQueue);

}
