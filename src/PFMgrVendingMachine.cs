/*
 * Keeps a list of vending machines placed in the player's interior, each with a per-material
 * stock, and sells food from that stock. Machines are created by Add or CheckVM and tied to their
 * scene object and to XML data from the placement and item tables. LoadComplete rebinds every
 * machine after the scene loads. A food sells only when every material it needs is stocked in the
 * needed amount; a sale subtracts those amounts, credits money, updates quests and sends the new
 * stock to the server. Update triggers timed bulk sales through Login, and SendPushMessage
 * simulates on a copy of the stock to schedule a notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrVendingMachine {
	#region 멤버 변수
	/// <summary>
	/// Time of the last bulk sale, set from outside and reset by Update; both Update and the isPlay
	/// setter measure elapsed time from it.
	/// </summary>
	private System.DateTime m_DateTime;

	/// <summary> 로딩 체크 </summary>
	private bool m_IsLoaded;
	/// <summary>
	/// Position in this list is the "sel" index that other methods take, so removing an entry
	/// shifts the indices of every later machine.
	/// </summary>
	private List<S_VendingMachine> m_listVM = new List<S_VendingMachine>();
	/// <summary>
	/// Item indices of placed machines, with no duplicates because AddPlacement checks Contains
	/// first.
	/// </summary>
	private List<int> m_listPlacement = new List<int>();
	/// <summary>
	/// Food IDs kept in ascending order so that BinarySearch in IsHaveMaterial is valid; the list
	/// persists between calls and is shared by all machines.
	/// </summary>
	private List<int> m_listEnable = new List<int>();

	/// <summary> 플레이 체크 </summary>
	private	bool m_IsPlay	= true;
	#endregion

	#region 프로퍼티
	/// <summary> 로딩  </summary>
	public bool loaded { get{ return m_IsLoaded; } }
	
	/// <summary>
	/// 플레이 체크
	/// </summary>
	public bool isPlay {
		// The value is stored only when at least 120 minutes have passed since m_DateTime, so
		// after 90 minutes the assignment is silently ignored.
		set {
			// 로그아웃 연산
			var dd = PFTimeManager.Inst.dateTimeNow.Subtract(m_DateTime).TotalMinutes;
			if(120d <= dd) {
				m_IsPlay = value;
			}
		}
    }    

    /// <summary>
    /// Returns the live list, so changes made by callers change this manager's state.
    /// </summary>
    public List<S_VendingMachine> listVM { get { return m_listVM; } }
    public System.DateTime		dateTime { set { m_DateTime = value; } }
    #endregion
    
    #region 멤버 함수
    ~PFMgrVendingMachine() {
		m_listVM		= null;
		m_listPlacement	= null;
		m_listEnable	= null;
	}

	/// <summary>
	/// 로딩
	/// </summary>
	public void Load() {
		LoadComplete();
	}
	
	/// <summary>
	/// 타운 입장 완료
	/// </summary>
	public void LoadComplete() {
		// If the placement or item lookup fails, the machine keeps its earlier nObjectID and
		// stVMXml and only the scene object reference is refreshed.
		for(var i=0;i<m_listVM.Count;++i) {
			m_listVM[i].objectVM = _GetObject(m_listVM[i].nItemIndex);
			S_Place stPlace; S_ItemXML stItemXml;
			if(PFMgr.Inst.m_Interior.GetPlaceData(m_listVM[i].nItemIndex, out stPlace) &&
			   PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItemXml)) {
                // The item's food type is also the key into the vending machine XML table.
                m_listVM[i].nObjectID = (int)stItemXml.eFoodType;
                if (null != m_listVM[i].objectVM) m_listVM[i].objectVM.id = m_listVM[i].nObjectID;
                PFXmlMgr.Inst.m_xmlVMachine.GetData(m_listVM[i].nObjectID, out m_listVM[i].stVMXml);
			}
		}
		m_IsLoaded = true;
        m_IsPlay = true;
    }    
    
    /// <summary> 소멸 </summary>
    public void Destroy() {
		// After this, Find returns null for every index until Add or CheckVM creates machines
		// again.
		m_listVM.Clear();
		m_listPlacement.Clear();
		m_IsLoaded = false;
    }

    /// <summary> 업데이트 </summary>
    public void Update() {
		// 친구집 체크
		if("0" != PFMgr.Inst.m_Friend.index) return;
		// Elapsed seconds since the last bulk sale decide whether a sale runs; the line above
		// skips all of this while another home is being visited.
		var elapsedTime = PFTimeManager.Inst.dateTimeNow.Subtract(m_DateTime).TotalSeconds;
        // A bulk sale runs at most once every 120 seconds and waits while a payment request is
        // pending. For example, after 150 seconds the clock is reset and Login gets 2.5 minutes.
        if (!ChinaSDKManager.Inst.isReqPay && 120d <= elapsedTime) {
            m_DateTime = PFTimeManager.Inst.dateTimeNow;
            Login(elapsedTime / 60d, m_IsPlay);
            m_IsPlay = true;
        }
    }

    /// <summary>
    /// 로그인 판매
    /// </summary>
    public void Login(double min, bool IsPlay = false) {
		// No sales happen when the account index is reported as a theme friend.
		if(PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Account.strIndex)) return;
		// Caps how many sales each machine may make in this call, based on the minutes, the NPC
		// visit count and the play flag.
		var nHourForSale = PFConfig.CalculationVMSale(min, PFMgr.Inst.m_NPC.GetVisitCount(), IsPlay);
		
		// Each machine first collects the food slots that can be made from its current stock, then
		// picks among them at random until no candidates remain or the sale count reaches the cap.
		for(var vm=0;vm<m_listVM.Count;++vm) {
			List<int> listIndex = new List<int>();
			
			// 판매 가능한 음식 체크
			for(var food=0;food<m_listVM[vm].stVMXml.nFoodCnt;++food) {
				S_FOODLIST stFood;
				// A machine with no scene object collects no candidates, so it never sells in
				// bulk.
				if(null != m_listVM[vm].objectVM &&
				   PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listVM[vm].stVMXml.nFoodID[food], out stFood) &&
				   _IsHaveMaterial(vm, ref stFood)) {		// 식량재료가 있으면
					listIndex.Add(food);
				}
			}

			if(0 < listIndex.Count) {
				int sale = 0;
				int getmoney = 0;
                // A pick that still has its materials consumes them and adds its price; a pick
                // that no longer does is removed. With a cap of 3 and stock for two sales, two
                // sales happen and the loop then empties the list.
                while (0 < listIndex.Count && nHourForSale > sale) {
					var rand = Random.Range(0, listIndex.Count);
					S_FOODLIST stFood;
					if(PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listVM[vm].stVMXml.nFoodID[listIndex[rand]], out stFood) &&
					   _IsHaveMaterial(vm, ref stFood)) {		// 식량재료가 있으면
						for(var m=0;m<stFood.nReqMaterialCnt;++m) {
							var material = FindMaterial(vm, stFood.nReqMaterialID[m]);
							m_listVM[vm].vcMaterials[material].value -= stFood.nReqMaterialAmount[m];
						}
						getmoney 	+= stFood.nPrice;
						++sale;
					}
					else listIndex.RemoveAt(rand);
				}
				// The quest is updated even when the total is zero.
				PFMgr.Inst.m_Quest.Update(E_Log.VMGetMoney, 0, getmoney);
				if(0 < sale) {
					// Money, the server update and a new push schedule happen only when at least
					// one sale was made.
					PFMgr.Inst.m_User.UpdateMoney(getmoney, m_listVM[vm].objectVM.image, null, PFData.Inst.cameraInterior);
                	PFWebSendMachine.VMSale(m_listVM[vm].nItemIndex, m_listVM[vm].vcMaterials, PFMgr.Inst.m_User.money, getmoney);
					SendPushMessage();
				}
				listIndex.Clear();
			}
		}
    }

	/// <summary>
	/// 푸시메시지
	/// </summary>
	public void SendPushMessage() {
		// Sale count for one minute with the play flag off; it is used below as the divisor that
		// turns a number of sales into minutes.
		var max	= PFConfig.CalculationVMSale(1d, PFMgr.Inst.m_NPC.GetVisitCount(), false);

		// 머신 갯수만큼 루프
		for(var vm=0;vm<m_listVM.Count;++vm) {
            // Copies five stock values, or zeros if there is no stock array, so the simulation
            // below never touches the real stock.
            int[] arrMaterial = new int[5];
            for (int i = 0; i < arrMaterial.Length; i++)
            {
                if (m_listVM[vm].vcMaterials == null)
                {
                    arrMaterial[i] = 0;
                }
                else
                {
                    arrMaterial[i] = m_listVM[vm].vcMaterials[i].value;
                }
            }
            
			// 판매 가능한 음식 체크
			var useFood		= 0;
			var getmoney	= 0;
			// Repeats full passes over the food list until a pass finds nothing makeable. Each
			// makeable food uses up material in the copy and adds one to getmoney, which counts
			// sales rather than money.
			while(m_listVM[vm].stVMXml.nFoodCnt != useFood) {
				useFood	= 0;
				for(var food=0;food<m_listVM[vm].stVMXml.nFoodCnt;++food) {
					S_FOODLIST stFood;
					if(PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listVM[vm].stVMXml.nFoodID[food], out stFood) &&
					   _IsHaveMaterial(vm, ref stFood, arrMaterial)) {		// 식량재료가 있으면
						for(var m=0;m<stFood.nReqMaterialCnt;++m) {
							var material = FindMaterial(vm, stFood.nReqMaterialID[m]);
							arrMaterial[material] -= stFood.nReqMaterialAmount[m];
						}
						++getmoney;
					}
					else ++useFood;
				}
            }
            
			// Minutes added are ceil(sales / max). For example, 7 sales with max 2 gives 4
			// minutes; a max of 0 gives 0 minutes and avoids dividing by zero.
			var nendTime = PFMgr.Inst.m_User.daily.dateTime.AddMinutes(max == 0 ? 0 : Mathf.Ceil((float)getmoney / max));
			var strMsg = getmoney == 0 ? "null" : PFXmlMgr.Inst.m_xmlText.GetText ("TEXT_PUSHMSG_VM");
			// A push with the text "null" is always sent first under the key "VM_" plus the item
			// index, and a second push with the real text follows only if any sale remains.
			PFWebSendChar.PushMessage (1, m_listVM [vm].nItemIndex, PFMgr.Inst.m_Account.strIndex, "null", nendTime, "VM_" + m_listVM [vm].nItemIndex.ToString(), 0);
			if (!strMsg.Equals ("null"))
				PFWebSendChar.PushMessage (1, m_listVM [vm].nItemIndex, PFMgr.Inst.m_Account.strIndex, strMsg, nendTime, "VM_" + m_listVM [vm].nItemIndex.ToString(), 0);
		}
	}

	/// <summary>
	/// 배치시 머신 추가
	/// </summary>
	public void AddPlacement(int nItemIndex) {
		// Repeated indices are ignored. Otherwise the machine is created if missing and its item
		// XML is refreshed from the placement data.
		if(!m_listPlacement.Contains(nItemIndex)) {
			m_listPlacement.Add(nItemIndex);
			if(null == Find(nItemIndex)) {
				Add(nItemIndex);
			}
			var sel = FindSel(nItemIndex);
			
			if(0 <= sel) {
				S_Place stPlace;
				if(PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace)) {
					PFXmlMgr.Inst.m_xmlItem.GetItem (stPlace.nId, out m_listVM [sel].stItemXml);		
				}
			}
		}
	}

	/// <summary>
	/// 배치 머신 해제
	/// </summary>
	public void DeletePlacement(int nItemIndex) {
		// Only the placement entry is removed; the machine record and its stock remain.
		m_listPlacement.Remove(nItemIndex);
	}

	/// <summary>
	/// 랜덤 인덱스
	/// </summary>
	public int FindRandomIndex() {
		if(0 < m_listPlacement.Count) {
			return m_listPlacement[Random.Range(0, m_listPlacement.Count)];
		}
		// -1 means no machine is placed.
		return -1;
	}

	/// <summary>
	/// 머신 찾기
	/// </summary>
	public int FindSel(int nItemIndex) {
		// Linear search that returns the first match, or -1.
		for(var i=0;i<m_listVM.Count;++i) {
			if(m_listVM[i].nItemIndex == nItemIndex) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 머신 찾기
	/// </summary>
	public S_VendingMachine Find(int nItemIndex) {
		var sel = FindSel(nItemIndex);
		if(-1 != sel) {
			return m_listVM[sel];
		}
		return null;
	}

	/// <summary>
	/// 판매기 추가
	/// </summary>
	public void Add(int nItemIndex) {
		// Prevents duplicate records for the same item index.
		if(-1 != FindSel(nItemIndex)) return;
		
		S_VendingMachine stVM		= new S_VendingMachine();
		stVM.nItemIndex = nItemIndex;
		stVM.objectVM	= _GetObject(stVM.nItemIndex);
		
		S_Place stPlace; S_ItemXML stItemXml;
		if(PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace) &&
		   PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItemXml)) {
			stVM.nObjectID 	= (int)stItemXml.eFoodType;
			if(null != stVM.objectVM) {
				stVM.objectVM.id = stVM.nObjectID;
            }
            stVM.stItemXml = stItemXml;
            PFXmlMgr.Inst.m_xmlVMachine.GetData(stVM.nObjectID, out stVM.stVMXml);
		}

		// One stock slot per material listed in the machine XML, all starting at zero.
		stVM.vcMaterials = new SIXValueCrypt[stVM.stVMXml.nMaterialCnt];
		for(var m=0;m<stVM.stVMXml.nMaterialCnt;++m) {
			stVM.vcMaterials[m] = new SIXValueCrypt(0);
		}
		m_listVM.Add(stVM);
	}

	/// <summary>
	/// 판매기 삭제
	/// </summary>
	public void Delete(int nItemIndex) {
		var sel = FindSel(nItemIndex);
		if(-1 == sel) return;
		// Dropping the stock before removal also clears it for any caller that still holds this
		// record.
		m_listVM[sel].vcMaterials = null;
		m_listVM.RemoveAt(sel);
	}

	/// <summary>
	/// 재료 추가
	/// </summary>
	public void AddMaterial(int nItemIndex, int nMaterialID, int nAmount, bool IsHelp) {
		// Does nothing for an unknown machine.
		var index = FindSel(nItemIndex);
		if(-1 == index) return;
		
		if(m_listVM[index].nItemIndex != nItemIndex) {
			m_listVM[index].nItemIndex = nItemIndex;
			m_listVM[index].objectVM = _GetObject(m_listVM[index].nItemIndex);
			S_Place stPlace; S_ItemXML stItemXml;
			if(PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace) &&
			   PFXmlMgr.Inst.m_xmlItem.GetItem(stPlace.nId, out stItemXml)) {
        		m_listVM[index].nObjectID = (int)stItemXml.eFoodType;
        		m_listVM[index].objectVM.id = m_listVM[index].nObjectID;
        		PFXmlMgr.Inst.m_xmlVMachine.GetData(m_listVM[index].nObjectID, out m_listVM[index].stVMXml);
			}
			if(null != m_listVM[index].vcMaterials) {
				for(var m=0;m<m_listVM[index].vcMaterials.Length;++m) {
					m_listVM[index].vcMaterials[m].value = 0;
				}
			}
		}
		
		// If there is no stock array, five zeroed slots are created, matching the five-slot copy
		// in SendPushMessage.
		if(null == m_listVM[index].vcMaterials) {
			m_listVM[index].vcMaterials = new SIXValueCrypt[5];		// 최대 5가지
			for(var m=0;m<m_listVM[index].vcMaterials.Length;++m) {
				m_listVM[index].vcMaterials[m] = new SIXValueCrypt(0);
			}
		}
		// Only the first slot whose material ID matches is charged; if nothing matches, inventory
		// and stock stay unchanged.
		for(var m=0;m<m_listVM[index].stVMXml.nMtrlList.Length;++m) {
			if(m_listVM[index].stVMXml.nMtrlList[m] == nMaterialID) {
				// Helped refills add stock without taking it from the player's food inventory.
				if(!IsHelp) {
					PFMgr.Inst.m_FoodInven.UpdateItem(nMaterialID, -nAmount);
				}
				m_listVM[index].vcMaterials[m].value += nAmount;
				PFWebSendMachine.VMUpdateMaterial(nItemIndex, m_listVM[index].vcMaterials, nMaterialID, PFMgr.Inst.m_FoodInven.FindItemAmount(nMaterialID));
				// A negative amount still changes stock and the server, but quests only count
				// positive refills.
				if (0 < nAmount) {
					PFMgr.Inst.m_Quest.Update (E_Log.ChargeVending, nMaterialID, nAmount);
					PFMgr.Inst.m_Quest.Update (E_Log.ChargeVendingtype, m_listVM [index].nObjectID, 1);
				}
				SendPushMessage();
				break;
			}
		}
	}

	/// <summary>
	/// 재료 충전 체크
	/// </summary>
	public bool IsEmptyMaterial(int nItemIndex) {
		// Returns true when the machine is not found or when every ID in its material list is
		// zero; stock amounts are not read.
		var sel = FindSel(nItemIndex);
		if(0 <= sel && null != m_listVM[sel].stVMXml.nMtrlList) {
			for(var i=0;i<m_listVM[sel].stVMXml.nMtrlList.Length;++i) {
	        	if(0 != m_listVM[sel].stVMXml.nMtrlList[i]) {
	            	return false;  
	        	} 
	    	}
	    }	    		
	    return true;
	}

    /// <summary>
	/// 음식 찾기
	/// </summary>
	public int IsHaveMaterial(int nItemIndex) {
		// Brings the shared enable list up to date for this machine's foods, then returns a random
		// entry from it, or -1. Entries added earlier for other machines remain in the list.
		var sel = FindSel(nItemIndex);
		if(0 <= sel) {
			for(var i=0;i<m_listVM[sel].stVMXml.nFoodID.Length;++i) {
				S_FOODLIST stFood;
				if(PFXmlMgr.Inst.m_xmlFoodList.GetData(m_listVM[sel].stVMXml.nFoodID[i], out stFood)) {
					if(_IsHaveMaterial(sel, ref stFood)) {
						// A negative BinarySearch result means the ID is absent, and sorting after
						// Add keeps later searches valid.
						if(0 > m_listEnable.BinarySearch(m_listVM[sel].stVMXml.nFoodID[i])) {
							m_listEnable.Add(m_listVM[sel].stVMXml.nFoodID[i]);
							m_listEnable.Sort();
						}
					}
					else if(0 <= m_listEnable.BinarySearch(m_listVM[sel].stVMXml.nFoodID[i])) {
						m_listEnable.Remove(m_listVM[sel].stVMXml.nFoodID[i]);
					}
				}
			}	    			
			if(0 == m_listEnable.Count) {
				return -1;
			}
			return m_listEnable[Random.Range(0, m_listEnable.Count)];
		}
		return -1;
	}

	/// <summary>
	/// 재료 찾기
	/// </summary>
	public int FindMaterial(int nSel, int nMaterialID) {
		// A position in nMtrlList also indexes vcMaterials; -1 means the machine does not use that
		// material.
		for(var i=0;i<m_listVM[nSel].stVMXml.nMtrlList.Length;++i) {
			if(nMaterialID == m_listVM[nSel].stVMXml.nMtrlList[i]) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 재료 찾기
	/// </summary>
	public int FindMaterialAmount(int nSel, int nMaterialID) {
		for(var i=0;i<m_listVM[nSel].stVMXml.nMtrlList.Length;++i) {
			if(nMaterialID == m_listVM[nSel].stVMXml.nMtrlList[i]) {
				return m_listVM[nSel].vcMaterials[i].value;
			}
		}
		// A material the machine does not list reads as zero.
		return 0;
	}

	/// <summary>
	/// 판매기
	/// </summary>
	public bool Sale(int nItemIndex, int nFoodID) {
		var sel = FindSel(nItemIndex);
		if(-1 == sel) { return false; }
		S_FOODLIST stFood;
		if(PFXmlMgr.Inst.m_xmlFoodList.GetData(nFoodID, out stFood)) {
			// Fails before any change when any material is short.
			if(!_IsHaveMaterial(sel, ref stFood)) {
				return false;
			}
			for(var i=0;i<stFood.nReqMaterialCnt;++i) {
				var material = FindMaterial(sel, stFood.nReqMaterialID[i]);
				// Skips materials the machine does not list.
				if(-1 != material) {
					m_listVM[sel].vcMaterials[material].value -= stFood.nReqMaterialAmount[i];
				}
			}
			
			// The effect flag is set only when both the object and its effect exist.
			if(null != m_listVM[sel].objectVM && null != m_listVM[sel].objectVM.vmFX) {
				m_listVM[sel].objectVM.showFX = true;
			}
			PFMgr.Inst.m_User.UpdateMoney(stFood.nPrice, null != m_listVM[sel].objectVM ? m_listVM[sel].objectVM.image : null, null, PFData.Inst.cameraInterior);
			PFWebSendMachine.VMSale(nItemIndex, m_listVM[sel].vcMaterials, PFMgr.Inst.m_User.money, stFood.nPrice);
			
			PFMgr.Inst.m_Quest.Update(E_Log.VMUse, 0, 1);
			PFMgr.Inst.m_Quest.Update(E_Log.VMGetMoney, 0, stFood.nPrice);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// ★ DB에 자판기가 없을 경우. 체크
	/// </summary>
	public void CheckVM(int nItemIndex, int nObjectID) {
		var sel = FindSel(nItemIndex);
		if(-1 == sel) {
			// The new record is appended, so its index equals the old count.
			sel = m_listVM.Count;
			m_listVM.Add(new S_VendingMachine());
			var index = sel;
			m_listVM[index].nItemIndex = nItemIndex;
			m_listVM[index].objectVM = _GetObject(m_listVM[index].nItemIndex);
			m_listVM[index].nObjectID = nObjectID;
			PFXmlMgr.Inst.m_xmlVMachine.GetData(nObjectID, out m_listVM[index].stVMXml);
			m_listVM[index].vcMaterials = new SIXValueCrypt[m_listVM[index].stVMXml.nMaterialCnt];
			for(var m=0;m<m_listVM[index].vcMaterials.Length;++m) {
				m_listVM[index].vcMaterials[m] = new SIXValueCrypt(0);
			}
		}
	}

    public bool IsPlacement() {
        return 0 < m_listPlacement.Count;        
    }

	/// <summary>
	/// 사용 가능한 머신 체크
	/// </summary>
	public bool IsEnableVM() {
		foreach(S_VendingMachine stVM in m_listVM) {
			// True as soon as any machine's path state is Success.
			if(E_PATH_STATE.Success == stVM.ePathState) {
				return true;
			}
		}
		return false;
	}
    #endregion
	
	#region 내부처리
	PFObjectVendingMachine _GetObject(int nItemIndex) {
		S_Place stPlace;
		if(PFMgr.Inst.m_Interior.GetPlaceData(nItemIndex, out stPlace)) {
			// Converts the placement's tile coordinates into an index into the map's furniture
			// array.
			var sel 			= EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16);
			EVDAZOLayerImage obj	=	EVDAZOMap.Inst.furniture[sel];
			if(null != obj) {
				return obj.GetComponent<PFObjectVendingMachine>();			
			}		
		}
		return null;
	}
	
	/// <summary>
	/// 재료 있는지 체크
	/// </summary>
	bool _IsHaveMaterial(int nSel, ref S_FOODLIST stFood) {
		for(var m=0;m<stFood.nReqMaterialCnt;++m) {
			var material = FindMaterial(nSel, stFood.nReqMaterialID[m]);
			// Fails on the first material that is missing or short; for example, needing 3 with 2
			// in stock returns false. A food with no requirements passes.
			if(-1 == material || stFood.nReqMaterialAmount[m] > m_listVM[nSel].vcMaterials[material].value ) {
				return false;
			} 
		}
		return true;
	}

	/// <summary>
	/// 재료 있는지 체크
	/// </summary>
	bool _IsHaveMaterial(int nSel, ref S_FOODLIST stFood, int[] nMaterials) {
		// Same check, but against a supplied array such as the simulation copy instead of live
		// stock.
		for(var m=0;m<stFood.nReqMaterialCnt;++m) {
			var material = FindMaterial(nSel, stFood.nReqMaterialID[m]);
			if(-1 == material || stFood.nReqMaterialAmount[m] > nMaterials[material] ) {
				return false;
			} 
		}
		return true;
	}
	#endregion
}
