/*
 * Loads item definitions through OnCallback, which the base parser invokes per parsed node, and
 * stores every item in m_hashList keyed by item id. Items within the configured limits and not
 * marked Hidden are also indexed by group, by shop type and by required level, while running
 * maxima of list sizes are tracked. Static helpers map an item type to a resource path and a
 * placement type; the placement type decides whether an item gets a group id. The config loader in
 * PFXmlMgr.Inst must already hold its values when items load, because _CheckLimitedLv reads them.
 */
using System.Collections.Generic;

using UnityEngine;

/// \class PFXmlItem
/// \brief Item xml file loader.
/// \date 2014-02-24
public class PFXmlItem : SIXXmlStreamParser{
	System.Collections.Generic.Dictionary<int,S_ItemXML>				m_hashList;
	/// <summary>
	/// Kept sorted so BinarySearch works. It holds every id already added to any shop list, so an
	/// id is listed in at most one shop list.
	/// </summary>
	System.Collections.Generic.List<int>								m_listGroup;
	/// <summary>
	/// Group id to the ids of its member items, filled only for items whose group id is nonzero.
	/// </summary>
	System.Collections.Generic.Dictionary<int,List<int>>				m_hashGroup;
	System.Collections.Generic.Dictionary<E_SHOP_TYPE,List<int>>		m_hashShops;
	/// <summary>
	/// Required level to item ids. A level key is created for every indexed item, even when nothing
	/// is added to its list.
	/// </summary>
	System.Collections.Generic.Dictionary<int,List<int>>				m_hashLvs;
	/// <summary>
	/// The largest shop-list sizes on the indoor/outdoor side and on the other side, and the
	/// largest group size.
	/// </summary>
	int														m_nMax1FItem;
	int														m_nMax2FItem;
	int														m_nMaxGroupItem;

	public System.Collections.Generic.Dictionary<int,List<int>>		hashGroup{ get{ return m_hashGroup; } }
	public System.Collections.Generic.Dictionary<E_SHOP_TYPE,List<int>>		hashShop{ get{ return m_hashShops; } }
	public int														max1FItem{ get{ return m_nMax1FItem; } }
	public int														max2FItem{ get{ return m_nMax2FItem; } }
	public int														maxGroupItem{ get{ return m_nMaxGroupItem; } }


	/// \brief Constructor
	public PFXmlItem(){
		m_hashList = new System.Collections.Generic.Dictionary<int,S_ItemXML>();
		m_listGroup = new System.Collections.Generic.List<int>();
		m_hashGroup = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
		m_hashShops = new System.Collections.Generic.Dictionary<E_SHOP_TYPE, List<int>>();
		m_hashLvs = new System.Collections.Generic.Dictionary<int, List<int>>();
		SetCallback( new SIXXmlStreamParser.FuncNode(OnCallback) );
	}

	/// \brief Destructor
	~PFXmlItem(){
		// Only m_hashList is released here; the index collections are left as they are.
		if( null != m_hashList ){
			m_hashList.Clear();
			m_hashList			= null;
		}
	}

	/// \brief To get data from the list.
	public bool GetItem( int nID, out S_ItemXML stData ){
		return m_hashList.TryGetValue( nID, out stData );
	}

	/// \brief Get the resource file name of the item.
	/// \date 2014-04-21 15:02
	public string GetFileName( int nID ){
		S_ItemXML	stTemp;
		if( m_hashList.TryGetValue( nID, out stTemp ) ){
			return GetFileName( nID, stTemp.eType );
		}
		return string.Empty;
	}

	/// \brief Get the item list of the user's level.
	/// \date 2014-07-02
	public bool GetItemLv( out List<int> list ){
		// Looks up the current user's level, so it returns true with an empty list when indexed
		// items exist at that level but none passed the filter in OnCallback.
		return m_hashLvs.TryGetValue( PFMgr.Inst.m_User.lv, out list );
	}

	/// \brief GetType. 
	public E_ITEM_TYPE GetType( int nId ){
		S_ItemXML	stData;
		if( GetItem( nId, out stData )){
			return stData.eType;
		}
		// Total stands for an unknown id.
		return E_ITEM_TYPE.Total;
	}

	//-----------------------------------------------------------------------------------------------------
	/// \brief GetPath
	public static string GetPath( E_ITEM_TYPE eType ){
		// Indoor and outdoor types use paths with a 2 prefix, and Plant maps to Object. Types not
		// listed, such as Cash, return an empty string.
		switch( eType ){
		case E_ITEM_TYPE.Chair		: return "Item/Chair";
		case E_ITEM_TYPE.Table		: return "Item/Table";
		case E_ITEM_TYPE.Floor		: return "Item/Floor";
		case E_ITEM_TYPE.Wall		: return "Item/Wall";
		case E_ITEM_TYPE.Door		: return "Item/Door";
		case E_ITEM_TYPE.Tool		: return "Item/Tool";
		case E_ITEM_TYPE.FloorDeco	: return "Item/FloorDeco";
		case E_ITEM_TYPE.WallDeco	: return "Item/WallDeco";
		case E_ITEM_TYPE.FoodTable	: return "Item/FoodTable";
		case E_ITEM_TYPE.Roof		: return "Item/Roof";

		case E_ITEM_TYPE.IndoorFloor: return "Item/2IndoorFloor";
		case E_ITEM_TYPE.IndoorWall: return "Item/2IndoorWall";
		case E_ITEM_TYPE.OutdoorFloor: return "Item/2OutdoorFloor";
		case E_ITEM_TYPE.OutdoorFence: return "Item/2OutdoorFence";
		case E_ITEM_TYPE.OutdoorWall: return "Item/2OutdoorWall";
		case E_ITEM_TYPE.OutdoorPlantPot: return "Item/2OutdoorPlantPot";
		case E_ITEM_TYPE.OutdoorDeco: return "Item/2OutdoorDeco";
		case E_ITEM_TYPE.Plant: return "Object";
		}
		return string.Empty;
	}

	//-----------------------------------------------------------------------------------------------------
	/// \brief GetFileName.
	public static string GetFileName( int nID, E_ITEM_TYPE eType ){
		// For example, id 1203 with Chair gives Item/Chair1203; an unmapped type gives just 1203.
		return GetPath( eType ) + nID;
	}

	//-----------------------------------------------------------------------------------------------------
	/// \brief GetPlacementType to get the layout type.
	public static E_PLACEMENT_TYPE GetPlacementType( E_ITEM_TYPE eType ){
		// Types not listed return Total, which OnCallback treats like Functionality: the item gets
		// no group.
		switch( eType ){
		case E_ITEM_TYPE.Chair	:
		case E_ITEM_TYPE.Table	:
		case E_ITEM_TYPE.Door	:
		case E_ITEM_TYPE.Tool	:
		case E_ITEM_TYPE.FloorDeco	:
		case E_ITEM_TYPE.WallDeco	:
		case E_ITEM_TYPE.FoodTable	:
		case E_ITEM_TYPE.Roof :
			return E_PLACEMENT_TYPE.Object;

		case E_ITEM_TYPE.Floor	:
		case E_ITEM_TYPE.Wall	:
			return E_PLACEMENT_TYPE.Tile;

		case E_ITEM_TYPE.OutdoorWall		:
		case E_ITEM_TYPE.OutdoorFloor	:
		case E_ITEM_TYPE.OutdoorPlantPot	:
		case E_ITEM_TYPE.Plant	:
		case E_ITEM_TYPE.OutdoorDeco	:
		case E_ITEM_TYPE.OutdoorFence :

		case E_ITEM_TYPE.IndoorWall	:
		case E_ITEM_TYPE.IndoorFloor	:
			return E_PLACEMENT_TYPE.Functionality;
		}
		return E_PLACEMENT_TYPE.Total;
	}

	/// \brief Access to read data in the xml file.
	/// \param xml Data by parsing the xml file.
	public void OnCallback(SIXXmlStreamParser xml){
		S_ItemXML	TempData = new S_ItemXML();
		TempData.dwItemID		= GetItem_Int("dwItemID");
		TempData.szName		= GetItem_Str("szName" + PFXmlMgr.GetLanguage());
		TempData.vcPrice	= new SIXValueCrypt(GetItem_Int("nPrice"));
		TempData.nReqLv		= GetItem_Int("nReqLv");
		TempData.nReqCookLv	= GetItem_Int("nReqCookLv");
		TempData.ePeople		= (E_People)GetItem_Int("nTasteGroup");
		TempData.nTastePoint	= GetItem_Int("nTastePoint");
		TempData.nAddXP		= GetItem_Int("nAddXP");
		TempData.eType		= (E_ITEM_TYPE)GetItem_Int("nType");
		TempData.szCrashPos	= GetItem_Str("szCrashPos");
		TempData.nPosInfo	= GetItem_Int("nPosInfo");
		TempData.nDir		= GetItem_Int("nDir");
		TempData.eFoodType		= ((E_FOOD_TYPE)GetItem_Int("nFoodType"));
		TempData.dwMaskID		= GetItem_Int("dwMaskID");
		// Reset here and then derived from szCrashPos below.
		TempData.nCrashSizeX	= 0;
		TempData.nCrashSizeY	= 0;
		TempData.ePriceType	= (E_Price)GetItem_Int("nPriceType");
		TempData.szImage		= GetItem_Str("szImage");
		TempData.szAtlas		= GetItem_Str("szAtlas");
		TempData.strPackage	= GetItem_Str("szPackage");
		TempData.eItemUse		= (E_ITEM_USE)GetItem_Int("eItemUse");
		TempData.eInvenType	= (E_INVEN_TYPE)GetItem_Int("eInvenType");
		TempData.nLimitCnt	= GetItem_Int("nLimitCnt");
		TempData.nReqSizePt	= GetItem_Int("nReqSizePt");
		TempData.nAddChargeCount = GetItem_Int("nAddChargeCount");
		TempData.eTypeEx	= (E_ITEM_TYPE_EX)GetItem_Int("eTypeEx");
		// Any nonzero value counts as sellable.
		TempData.IsEnableSell	= ( 0 != GetItem_Int("IsEnableSell") );
		E_PLACEMENT_TYPE	eLayoutType =GetPlacementType( TempData.eType );
		// Object and Tile items group by id divided by 10, so 1200 to 1209 all get group 120.
		// Other placements get 0, meaning ungrouped.
		TempData.nGroupID	= ( ( E_PLACEMENT_TYPE.Object == eLayoutType || E_PLACEMENT_TYPE.Tile == eLayoutType ) ? ( ( TempData.dwItemID / 10 ) ) : 0 );

		// An atlas of a single space means no atlas.
		if( TempData.szAtlas.Equals( " " ) ){
			TempData.szAtlas = null;
		}

		// The package name is dropped unless resources load from packages.
		if( !PFResource.m_IsPackage ){
			TempData.strPackage = null;
		}

		// szCrashPos is read as a grid four cells wide, and any character at or above '1' marks a
		// cell. The size is the furthest marked column and row, both counted from 1. For example,
		// "01100100" marks indices 1, 2 and 5, giving X = max(2, 3, 2) = 3 and Y = 2.
		for(int i=0;i<TempData.szCrashPos.Length;++i){
			if( '1' <= TempData.szCrashPos[i] ){
				int nWidth  = ( i % 4 ) + 1;
				int nHeight = ( i / 4 ) + 1;
				TempData.nCrashSizeX= Mathf.Max( nWidth, TempData.nCrashSizeX );
				TempData.nCrashSizeY= Mathf.Max( nHeight, TempData.nCrashSizeY );
			}
		}
		// Dictionary.Add throws on a repeated dwItemID. Every item is stored here, even one that
		// the filter below leaves out of the indexes.
		m_hashList.Add( TempData.dwItemID, TempData );

		// Only items within the configured limits and not Hidden reach the shop, group and level
		// indexes.
		if( !_CheckLimitedLv(TempData) && (E_ITEM_TYPE_EX.Hidden != TempData.eTypeEx))
		{
			E_SHOP_TYPE eShopType	= GetShopType(TempData.eType, TempData.eFoodType);
			if(0 != TempData.nGroupID)
			{
				List<int> listGroup = null;
				if( !m_hashGroup.TryGetValue( TempData.nGroupID, out listGroup ) )
				{
					listGroup = new List<int>();
					m_hashGroup.Add( TempData.nGroupID, listGroup );
				}
				listGroup.Add( TempData.dwItemID );

				// The group's count here includes every member, so this tracks the largest group.
				this.m_nMaxGroupItem	= Mathf.Max( m_nMaxGroupItem, listGroup.Count );
			}
			List<int> list = null;
			if( !m_hashShops.TryGetValue(eShopType, out list) )
			{
				list = new List<int>();
				m_hashShops.Add(eShopType, list);
			}
			// A grouped item is listed under its group id, so items 1200 and 1203 put 120 into
			// their shop list only once.
			int		nItemID			= ( (0 != TempData.nGroupID) ? TempData.nGroupID : TempData.dwItemID);

			// A negative result means the id is absent. Sorting after each Add keeps m_listGroup
			// valid for later searches.
			if( m_listGroup.BinarySearch( nItemID ) < 0 )
			{
				list.Add(nItemID);

				m_listGroup.Add( nItemID );
				m_listGroup.Sort();
			}
			
			// The current list size is taken even when nothing was added. Indoor and outdoor shop
			// types feed m_nMax2FItem, and all the rest feed m_nMax1FItem.
			switch(eShopType)
			{
			case E_SHOP_TYPE.OutdoorWall:
			case E_SHOP_TYPE.OutdoorFloor:
			case E_SHOP_TYPE.OutdoorPlantPot:
			case E_SHOP_TYPE.Plant:
			case E_SHOP_TYPE.OutdoorDeco:
			case E_SHOP_TYPE.OutdoorFence:

			case E_SHOP_TYPE.IndoorWall:
			case E_SHOP_TYPE.IndoorFloor:
				m_nMax2FItem	= Mathf.Max(m_nMax2FItem, list.Count);
				break;
			default:
				m_nMax1FItem	= Mathf.Max(m_nMax1FItem, list.Count);
				break;
			}

			List<int> listTarget = null;
			if( !m_hashLvs.TryGetValue(TempData.nReqLv, out listTarget) )
			{
				listTarget = new List<int>();
				m_hashLvs.Add(TempData.nReqLv, listTarget);
			}

			// Only First-inventory, non-food items whose id is a multiple of 10 are listed. For
			// example, 1200 passes, while 1203 fails because 1203 / 10 * 10 is 1200.
			if((E_INVEN_TYPE.First == TempData.eInvenType) && (E_FOOD_TYPE.None == TempData.eFoodType)
			    && ( TempData.dwItemID == (TempData.dwItemID / 10 * 10) ) )
			{
				listTarget.Add(TempData.dwItemID);
			}

		}
	}

	/// \brief Get the shop type that corresponds to ItemType.
	/// \date 2014-07-02
	///
	public E_SHOP_TYPE GetShopType( E_ITEM_TYPE eType, E_FOOD_TYPE eFoodType ){
		switch(eType)
		{
		case E_ITEM_TYPE.Chair: return E_SHOP_TYPE.Chair;
		case E_ITEM_TYPE.Table: return E_SHOP_TYPE.Table;
		case E_ITEM_TYPE.Floor: return E_SHOP_TYPE.Floor;
		case E_ITEM_TYPE.Wall: return E_SHOP_TYPE.Wall;
		case E_ITEM_TYPE.Door: return E_SHOP_TYPE.Door;
		case E_ITEM_TYPE.Tool:
			// Tool items are sorted by food type; a Tool with any other food type breaks out and
			// returns Total.
			switch(eFoodType)
			{
			case E_FOOD_TYPE.E_FOOD_PIZZA: return E_SHOP_TYPE.Oven;
			case E_FOOD_TYPE.E_FOOD_PASTA: return E_SHOP_TYPE.GasStove;
			case E_FOOD_TYPE.E_FOOD_DRINK: return E_SHOP_TYPE.VendingMachine;
			case E_FOOD_TYPE.E_FOOD_SALAD: return E_SHOP_TYPE.SaladBar;
			}
			break;
		case E_ITEM_TYPE.FloorDeco: return E_SHOP_TYPE.FloorDeco;
		case E_ITEM_TYPE.WallDeco: return E_SHOP_TYPE.WallDeco;
		case E_ITEM_TYPE.FoodTable: return E_SHOP_TYPE.FoodTable;
		case E_ITEM_TYPE.Roof: return E_SHOP_TYPE.Roof;
		case E_ITEM_TYPE.ExpandLand: return E_SHOP_TYPE.ExpandLand;

		case E_ITEM_TYPE.OutdoorWall: return E_SHOP_TYPE.OutdoorWall;
		case E_ITEM_TYPE.OutdoorFloor: return E_SHOP_TYPE.OutdoorFloor;
		case E_ITEM_TYPE.OutdoorPlantPot: return E_SHOP_TYPE.OutdoorPlantPot;
		case E_ITEM_TYPE.Plant: return E_SHOP_TYPE.Plant;
		case E_ITEM_TYPE.OutdoorDeco: return E_SHOP_TYPE.OutdoorDeco;
		case E_ITEM_TYPE.OutdoorFence: return E_SHOP_TYPE.OutdoorFence;

		case E_ITEM_TYPE.IndoorWall: return E_SHOP_TYPE.IndoorWall;
		case E_ITEM_TYPE.IndoorFloor: return E_SHOP_TYPE.IndoorFloor;

		case E_ITEM_TYPE.Cash: return E_SHOP_TYPE.Cash;
		case E_ITEM_TYPE.Money: return E_SHOP_TYPE.Money;
		case E_ITEM_TYPE.Gift: return E_SHOP_TYPE.Gift;
		}
		return E_SHOP_TYPE.Total;
	}

	/// <summary>
	/// Returns true when the item needs more than the config allows. Food items compare nReqSizePt,
	/// and Plant items compare nReqCookLv, both against m_nMaxMastery. Other items compare nReqLv
	/// against m_nMaxLv. A value equal to the limit passes.
	/// </summary>
	private bool _CheckLimitedLv(S_ItemXML stXml)
	{
		if( E_FOOD_TYPE.None != stXml.eFoodType )
		{
			if(PFXmlMgr.Inst.m_xmlConfig.m_nMaxMastery < stXml.nReqSizePt )
			{
				return true;
			}
		}
		else if(E_ITEM_TYPE.Plant == stXml.eType)
		{
			if(PFXmlMgr.Inst.m_xmlConfig.m_nMaxMastery < stXml.nReqCookLv )
			{
				return true;
			}
		}
		else
		{
			if( PFXmlMgr.Inst.m_xmlConfig.m_nMaxLv < stXml.nReqLv )
			{
				return true;
			}
		}

		return false;
	}
}
