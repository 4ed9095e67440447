/*
 * Runs quest-bound tutorials. Load keeps the tutorial records whose accept quest is not yet
 * complete. Update runs every frame and picks one record whose quest can start. It parses that
 * record's per-column display, completion and effect strings into m_listCmd, then moves m_nStep
 * forward as completion conditions are met. _ProcessStep points the wait-select overlay and
 * message at the current step, _Process swaps step effects and queues a camera move, and
 * _IsCompleteTake tests a step's condition. A nonzero m_nAcceptQuest marks a running tutorial;
 * when its quest is pre-complete, effects are released, the completion talk shows and paused
 * systems resume.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrTutorial
{
	/// <summary>
	/// Kind of target a step points at, taken from the second token of a show-UI string. Total is
	/// the default for steps with no show-UI string or an unrecognised token, and no switch below
	/// handles it.
	/// </summary>
	private enum E_TUTORIAL_UITYPE
	{
		UI,
		OBJECT,
		OBJECT2st,
		MAINCOOK,
		INSTANTCOOK,
		MAINCOOKSTATE,
		INSTANTCOOKSTATE,
		PLANTSTATE,
		TOOL,
		EMPLOYMENT,
		DELIVERY,
		SEATGUIDE,
		TABLECLEAR,
		SKILL,
		SOCIALSHOP,
		INTERIORITEM,

		Total
	}
		
	/// <summary>
	/// How a step's completion is tested, taken from the first token of a take command. Total, the
	/// default when no take command exists, matches no case in _IsCompleteTake, so such a step is
	/// only left through _FindStep, _CheckStep or quest completion.
	/// </summary>
	private enum E_TUTORIAL_TAKETYPE
	{
		UI,
		UITOGGLE,
		QUEST,
		VIEW,
		QUESTTARGET,
		EMPLOYMENT,
		DELIVERY,
		SEATGUIDE,
		DELAY,
		TABLECLEAR,
		SKILL,
		VISIT,
		
		Total
	}

	/// <summary>
	/// One effect parsed from eight space-separated fields: resource path, tile X, tile Y,
	/// direction and four color bytes. go holds the spawned instance while its step is current and
	/// is nulled on release.
	/// </summary>
	private class S_TutorialFX
	{
		public string	strPath;
		public int		nX;
		public int		nY;
		public int		nDir;
		public Color32	color;
		public GameObject go = null;
	}

	/// <summary>
	/// One runtime step built from one non-empty XML column. nID other than -1 makes _ProcessStep
	/// re-find a live game object every frame; several cases set nID to -1 once a target is found,
	/// which stops that lookup for later frames.
	/// </summary>
	class S_Tutorial
	{
		public S_Tutorial()	{}
		public E_TUTORIAL_UITYPE	eUIType = E_TUTORIAL_UITYPE.Total;
		public E_TUTORIAL_TAKETYPE	eTakeType = E_TUTORIAL_TAKETYPE.Total;
		public int 					nID = -1;
		public int 					nID2 = -1;
		/// <summary>
		/// Second token of the take command. Its meaning depends on eTakeType: the expected active
		/// state for UI and UITOGGLE (1 means active or checked), a quest id for QUEST, a jump
		/// target step for EMPLOYMENT, and a selector for SEATGUIDE.
		/// </summary>
		public int					nTake = -1;

		/// <summary>
		/// goUI is what the overlay targets. goUIObj is the world object whose layer-widget
		/// rectangle _Process centers the camera on.
		/// </summary>
		public GameObject			goUI = null;
		public GameObject			goUIObj = null;
		public GameObject			goTake = null;
		public QUADELORToggle			toggle = null;
		/// <summary>
		/// Names kept when the object was not found during parsing; the lazy lookups retry them and
		/// set them to null once found.
		/// </summary>
		public string				strResID = string.Empty;
		public string				strTakeResID = string.Empty;
		public List<S_TutorialFX>	listFX = new List<S_TutorialFX>();
		public Camera				cam = null;

		/// <summary>
		/// fTick accumulates Time.deltaTime inside _Process for DELAY steps and is compared with
		/// fTime, the float parsed from the take command.
		/// </summary>
		public float				fTick = 0.0f;
		public float				fTime = 0.0f;
		/// <summary>
		/// IsShowArrow comes from the first show-UI token; IsUIScreen is copied to the overlay's
		/// uiScreen flag.
		/// </summary>
		public bool					IsShowArrow = true;
		public bool					IsUIScreen = true;
	}

	/// <summary>
	/// Pending completion talk of a Talk tutorial. Update polls these entries and shows
	/// nCompleteTalkID once the quest is pre-complete.
	/// </summary>
	class S_Talk
	{
		public int nQuestID;
		public int nCompleteTalkID;
		
		public S_Talk ()
		{
			nQuestID = 0;
			nCompleteTalkID = 0;
		}
		
		public S_Talk (int _nQuestID, int _nCompleteTalkID)
		{
			nQuestID = _nQuestID;
			nCompleteTalkID = _nCompleteTalkID;
		}
	}

	/// <summary>
	/// Tutorials not yet run. Talk entries are removed when visited; other types stay in the list.
	/// </summary>
	private List<S_TutorialXML>	m_listXML = new List<S_TutorialXML>();
	/// <summary>
	/// Steps of the running tutorial, in column order with empty columns skipped.
	/// </summary>
	private List<S_Tutorial>	m_listCmd = new List<S_Tutorial>();
	private List<S_Talk>		m_listTalk = new List<S_Talk>();

	/// <summary>
	/// Round-robin index into m_listXML; one candidate is examined per frame.
	/// </summary>
	private int					m_nSelCheck = 0;
	private int					m_nSelTalkCheck = 0;
	/// <summary>
	/// Zero while idle; otherwise the accept quest id of the running tutorial.
	/// </summary>
	private int					m_nAcceptQuest = 0;
	/// <summary>
	/// Index into m_listCmd. It can reach Count once every step is done, and the code guards each
	/// access against that.
	/// </summary>
	private int					m_nStep = 0;
	/// <summary>
	/// Filled lazily from m_nAcceptQuest in Update and cleared when the tutorial completes.
	/// </summary>
	private S_Quest				m_stQuest = null;
	/// <summary>
	/// Camera current at start and its position, restored when the tutorial completes.
	/// </summary>
	private Camera				m_cam = null;
	private Vector3				m_vCameraPos = Vector3.zero;
	private S_TutorialXML		m_stDataXML = default(S_TutorialXML);
	private EVDAZOCamera			m_cam2DMove = null;
	/// <summary>
	/// Pending camera target, set by _Process when the step changes and applied once its camera is
	/// current.
	/// </summary>
	private Vector3				m_vMoveCamera = Vector3.zero;
	private bool				m_IsMoveCamera = false;
	/// <summary>
	/// Set when a tutorial starts so the first active frame runs _ProcessStep and _Process(-1)
	/// before any take checks.
	/// </summary>
	private bool				m_IsInit = false;
	/// <summary>
	/// True when the current step targets a cooking object; _ProcessStep resets it only for steps
	/// with nID other than -1.
	/// </summary>
	private bool				m_IsStateUI = false;

	/// <summary>
	/// True only while a tutorial runs and the overlay screen is shown.
	/// </summary>
	public bool					play
	{
		get
		{
			if (0 != m_nAcceptQuest && PFUIDataMgr.dlgWaitSelectUI.goScreen.activeSelf)
				return true;
			return false;
		}
	}

	public E_TUTORIAL_TYPE		type
	{
		get
		{
			return m_stDataXML.eType;
		}
	}
	
	public bool					isStateUI
	{
		get
		{
			return m_IsStateUI && play;
		}
	}

	~PFMgrTutorial()
	{
		m_listXML = null;
		m_listCmd = null;
	}
	
	/// <summary>
	/// Resets the run state so Load can refill m_listXML. Clearing m_listCmd drops the step records
	/// without calling _ReleaseFX on them.
	/// </summary>
	public void Destroy()
	{
		m_listXML.Clear();
		m_listCmd.Clear();
		m_listTalk.Clear();
		m_nSelCheck = 0;
		m_nSelTalkCheck = 0;
		
		m_nAcceptQuest = 0;
		m_nStep = 0;
		m_stQuest = null;
		m_IsInit = false;
	}
	
	/// <summary>
	/// Appends to m_listXML without clearing it, so Destroy comes before a reload.
	/// </summary>
	public void Load()
	{
		// BinarySearch below needs the list sorted.
		PFMgr.Inst.m_Quest.complete.Sort();
		
		PFXmlMgr.Inst.m_xmlTutorial.Init();
		foreach(S_TutorialXML stData in PFXmlMgr.Inst.m_xmlTutorial.list)
		{
			// A negative result means the id is absent, so the tutorial is kept. For complete [3,
			// 7]: id 5 gives a negative result and is kept; id 7 gives index 1 and is skipped.
			if (0 > PFMgr.Inst.m_Quest.complete.BinarySearch(stData.nAcceptQuestID))
				m_listXML.Add(stData);
		}
	}

	/// <summary>
	/// Per-frame driver. It first resolves one pending completion talk. When idle and no blocking
	/// dialog is open, it tries to start the next candidate. Otherwise it advances or finishes the
	/// running tutorial.
	/// </summary>
	public void Update(float fDeltaTime)
	{
		// Nothing runs while the prologue is showing.
		if (null != PFUIDataMgr.m_dlgPrologue)
		{
			if (PFUIDataMgr.m_dlgPrologue.gameObject.activeSelf)
				return;
		}

		// An open talk dialog blocks every phase, so a talk shown below always finishes before
		// another step is processed.
		if (0 == m_listXML.Count || PFUIDataMgr.dlgTalk.gameObject.activeSelf)
			return;

		if (0 < m_listTalk.Count)
		{
			// Pre-increments and wraps. With 3 entries and index 2 this gives 3 % 3 = 0, so each
			// frame checks the next entry.
			m_nSelTalkCheck = ++m_nSelTalkCheck % m_listTalk.Count;
			S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(m_listTalk[m_nSelTalkCheck].nQuestID);
			
			if (null != stQuest)
			{
				if (stQuest.IsPreComplete)
				{
					// Shows the completion talk with rewards on, then drops the entry.
					_ShowTalk(m_listTalk[m_nSelTalkCheck].nCompleteTalkID, 0, true, true);
					m_listTalk.RemoveAt(m_nSelTalkCheck);
				}
			}
			else
			{
				// The quest is no longer accepted, so the pending talk is discarded.
				m_listTalk.RemoveAt(m_nSelTalkCheck);
			}
		}

		// Starting a tutorial needs no run in progress and none of these dialogs open. Otherwise
		// control falls to the else-if branch that drives a running tutorial.
		if (0 == m_nAcceptQuest
			&& false == PFUIDataMgr.dlgEditMode.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgSalad.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgDrink.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgFriend.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgMail.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgInteriorInventory.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgItemShop.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgSocialShop.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgMeatShop.gameObject.activeSelf
			&& false == PFUIDataMgr.dlgMtrlShop.gameObject.activeSelf)
		{
			// Wraps the index after removals or increments. With Count 4 and index 5 it becomes 1.
			m_nSelCheck = m_nSelCheck % m_listXML.Count;
	
			S_TutorialXML stTutorial = m_listXML[m_nSelCheck];
			S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(stTutorial.nAcceptQuestID);
			// A candidate is startable when its quest is accepted but not pre-complete, or not yet
			// accepted and addable.
			if ((null != stQuest && false == stQuest.IsPreComplete) || (null == stQuest && PFMgr.Inst.m_Quest.IsEnableAddQuest (stTutorial.nAcceptQuestID, false)))
			{
				switch (stTutorial.eType)
				{
					// When IsMaxPlacement reports target indices, the quest is accepted if needed,
					// each reported event is fed to the quest update, and the frame ends without
					// building steps. m_nSelCheck is not advanced on that path. With no indices,
					// step building continues below.
					case E_TUTORIAL_TYPE.None:
					{
						S_QuestXml stDataQuest = default(S_QuestXml);
						if (PFXmlMgr.Inst.m_xmlQuest.GetData(stTutorial.nAcceptQuestID, out stDataQuest))
						{
							List<int> PlacementIDList = PFMgr.Inst.m_Quest.IsMaxPlacement(stDataQuest, true);
							if (0 < PlacementIDList.Count)
							{
								if (null == stQuest)
									PFMgr.Inst.m_Quest.AddQuest(stTutorial.nAcceptQuestID);

								foreach (int nIdx in PlacementIDList)
								{
									PFMgr.Inst.m_Quest.Update(stDataQuest.eEvent[nIdx], stDataQuest.nTarget[nIdx], stDataQuest.nComplete[nIdx]);
								}

								return;
							}
						}
					}
					break;
					// A Talk tutorial has no steps. It queues the completion talk and shows the
					// accept talk only when the quest was not yet accepted, and is removed from
					// m_listXML either way.
					case E_TUTORIAL_TYPE.Talk:
					{
						if (null == stQuest)
						{
							m_listTalk.Add(new S_Talk(stTutorial.nAcceptQuestID, stTutorial.nTalkComplete));
							_ShowTalk(stTutorial.nTalkAccept, stTutorial.nAcceptQuestID, true, true);
						}

						m_listXML.RemoveAt(m_nSelCheck);
						return;
					}
					// Each gated type below that fails its game-state check advances m_nSelCheck
					// and returns, so another candidate is tried next frame. When the checks pass,
					// the related system is paused or stopped for the tutorial.
					case E_TUTORIAL_TYPE.Delivery:
					{
						if (_IsShowUI() || false == PFMgr.Inst.m_FoodTable.IsHaveTableFoodView() || null == PFMgr.Inst.m_Delivery.FindReady() || 0 == PFMgr.Inst.m_User.ap)
						{
							++m_nSelCheck;
							return;
						}
						PFMgr.Inst.m_Delivery.pause = true;
					} break;
					case E_TUTORIAL_TYPE.SeatGuide:
					{
						int nSeatEmptyCount = PFMgr.Inst.m_NPC.GetWaitSeatGuestSize();
						if (_IsShowUI() || 0 == nSeatEmptyCount || false == PFMgr.Inst.m_Interior.IsEmptyChair(nSeatEmptyCount) || false == PFUIDataMgr.dlgSeatState.uiShow.show)
						{
							++m_nSelCheck;
							return;
						}
						PFMgr.Inst.m_NPC.pauseGuest = true;
					} break;
					case E_TUTORIAL_TYPE.TableClear:
					{
						if (_IsShowUI() || null == PFUIDataMgr.FindDlgClearState())
						{
							++m_nSelCheck;
							return;
						}
						PFMgr.Inst.m_NPC.DeleteOrder(4);
					} break;
					case E_TUTORIAL_TYPE.Skill:
					{
						PFDlgSpellState dlgSpell = null;
						if (_IsShowUI() || null == (dlgSpell = PFMgr.Inst.m_NPC.FindWorkerSpell()))
						{
							++m_nSelCheck;
							return;
						}
						// The worker's spell dialog is stopped while the tutorial points at it.
						dlgSpell.stop = true;
					} break;
					case E_TUTORIAL_TYPE.SaladBar:
					{
						if (false == PFMgr.Inst.m_DailyFood.IsDailyFoodStateNone())
						{
							++m_nSelCheck;
							return;
						}
					} break;
					case E_TUTORIAL_TYPE.VM:
					{
						if (_IsShowUI() || false == PFMgr.Inst.m_VM.IsEnableVM())
						{
							++m_nSelCheck;
							return;
						}
					} break;
					case E_TUTORIAL_TYPE.EditMode:
					{
						if (null == PFMgr.Inst.m_Interior.FindGameObject())
						{
							++m_nSelCheck;
							return;
						}
					} break;
					// When the check fails this case returns without advancing m_nSelCheck, so the
					// same candidate is retried each frame until the friend index is "0" or a
					// theme friend.
					case E_TUTORIAL_TYPE.FriendHelp:
					{
						if ("0" != PFMgr.Inst.m_Friend.index && false == PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
							return;
					} break;
				}

				// Reads up to ten columns. A column becomes a step only when its show-UI or take
				// string is non-empty. Steps are indexed without gaps, while _ProcessStep reads
				// strMsg and IsMsgBottom by step index, so step and column indices match only
				// while no earlier column is skipped.
				for (int i = 0; i < 10; ++i)
				{
					if (false == string.IsNullOrEmpty(stTutorial.strShowUIs[i]) || false == string.IsNullOrEmpty(stTutorial.strTakeCmds[i]))
					{
						S_Tutorial stData = new S_Tutorial();
						
						if (false == string.IsNullOrEmpty(stTutorial.strShowUIs[i]))
						{
							// Show-UI format: arrow flag (1 shows the arrow), type token, then an
							// id or object name, plus an optional second id for PLANTSTATE. For "1
							// MAINCOOK 5" the arrow shows, eUIType is MAINCOOK and nID is 5.
							string[] strItems = stTutorial.strShowUIs[i].Split(' ');
							stData.IsShowArrow = (1 == SIXCommon.TryToParserInt(strItems[0])) ? true : false;
							stData.eUIType = _GetTypeUI(strItems[1]);
							switch(stData.eUIType)
							{
								case E_TUTORIAL_UITYPE.UI:
								{
									stData.nID = -1;
									// If the named object is not found now, its name is kept for
									// the lookup in _ProcessStep.
									if (null == (stData.goUI = QUADELORMgr.Inst.FindChild(strItems[2])))
									{
										stData.strResID = strItems[2];
									}
									stData.cam = null;
								} break;
								case E_TUTORIAL_UITYPE.OBJECT:
								{
									stData.nID = -1;
									S_Place stPlace;
									// The placement id is turned into a tile index, and the
									// furniture object on that tile becomes both the overlay
									// target and the camera-centering object.
									if (PFMgr.Inst.m_Interior.FindID(SIXCommon.TryToParserInt(strItems[2]), out stPlace))
									{
										int nTile = EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16);
										stData.goUI = EVDAZOMap.Inst.furniture[nTile].gameObject;
										stData.goUIObj = stData.goUI;
									}
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.OBJECT2st:
								{
									stData.nID = -1;
									// The parsed id is reduced modulo 20 before indexing. For
									// example, 23 becomes 3.
									int nID = SIXCommon.TryToParserInt(strItems[2]) % 20;
									stData.goUI = PFMgr.Inst.m_Instant.instant[nID].objectInstant.gameObject;
									stData.goUIObj = stData.goUI;
									stData.cam = PFData.Inst.cameraFunctionality;
								} break;
								case E_TUTORIAL_UITYPE.TOOL:
								{
									stData.nID = -1;
									S_Place stPlace;
									if (PFMgr.Inst.m_Interior.FindType(E_ITEM_TYPE.Tool, (E_FOOD_TYPE)SIXCommon.TryToParserInt(strItems[2]), out stPlace))
									{
										int nTile = EVDAZOIsoMetric.GetSel2TileIdx(stPlace.nX, stPlace.nY, 16);
										stData.goUI = EVDAZOMap.Inst.furniture[nTile].gameObject;
									}
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.MAINCOOK:
								case E_TUTORIAL_UITYPE.MAINCOOKSTATE:
								{
									// nID stays set so _ProcessStep re-finds the live cooking
									// object each frame; SetEndDecay2End is called with the same
									// id.
									stData.nID = SIXCommon.TryToParserInt(strItems[2]);
									stData.cam = PFData.Inst.cameraInterior;
									PFMgr.Inst.m_MainFood.SetEndDecay2End(stData.nID);
								} break;
								case E_TUTORIAL_UITYPE.INSTANTCOOK:
								case E_TUTORIAL_UITYPE.INSTANTCOOKSTATE:
								{
									stData.nID = SIXCommon.TryToParserInt(strItems[2]);
									stData.cam = PFData.Inst.cameraFunctionality;
									PFMgr.Inst.m_Instant.SetEndDecay2End(stData.nID);
								} break;
								case E_TUTORIAL_UITYPE.PLANTSTATE:
								{
									stData.nID = SIXCommon.TryToParserInt(strItems[2]);
									// The fourth token is optional; without it nID2 is -1.
									stData.nID2 = (4 <= strItems.Length) ? SIXCommon.TryToParserInt(strItems[3]) : -1;
									stData.cam = PFData.Inst.cameraFunctionality;
									PFMgr.Inst.m_Plant.SetEndDecay2End(stData.nID);
								} break;
								case E_TUTORIAL_UITYPE.DELIVERY:
								{
									stData.nID = 0;
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.SEATGUIDE:
								{
									stData.nID = SIXCommon.TryToParserInt(strItems[2]);
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.TABLECLEAR:
								{
									stData.nID = 0;
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.SKILL:
								{
									stData.nID = 0;
									stData.cam = PFData.Inst.cameraInterior;
								} break;
								case E_TUTORIAL_UITYPE.SOCIALSHOP:
								{
									stData.nID = 0;
								} break;
								case E_TUTORIAL_UITYPE.INTERIORITEM:
								{
									stData.nID = 0;
								} break;
							}
						}

						if (false == string.IsNullOrEmpty(stTutorial.strTakeCmds[i]))
						{
							// Take format: type token, then a number. UI and UITOGGLE take an
							// object name as the third token. For DELAY the second token is read
							// both as int nTake and as float fTime.
							string[] strItems = stTutorial.strTakeCmds[i].Split(' ');
							stData.eTakeType = _GetTypeTake(strItems[0]);
							stData.nTake = SIXCommon.TryToParserInt(strItems[1]);
							switch(stData.eTakeType)
							{
								case E_TUTORIAL_TAKETYPE.UI:
									// stData is freshly built here, so goTake is null and the
									// lookup always runs.
									if (null == stData.goTake)
									{
										if (null == (stData.goTake = QUADELORMgr.Inst.FindChild(strItems[2])))
										{
											stData.strTakeResID = strItems[2];
										}
									}
									break;
								case E_TUTORIAL_TAKETYPE.UITOGGLE:
									if (null == stData.goTake)
									{
										if (null == (stData.goTake = QUADELORMgr.Inst.FindChild(strItems[2])))
										{
											stData.strTakeResID = strItems[2];
										}
										else
										{
											stData.toggle = stData.goTake.GetComponent<QUADELORToggle>();
										}
									}
									break;
								case E_TUTORIAL_TAKETYPE.QUEST:
								case E_TUTORIAL_TAKETYPE.VIEW:
								case E_TUTORIAL_TAKETYPE.DELIVERY:
								case E_TUTORIAL_TAKETYPE.SEATGUIDE:
								case E_TUTORIAL_TAKETYPE.TABLECLEAR:
								case E_TUTORIAL_TAKETYPE.SKILL:
								case E_TUTORIAL_TAKETYPE.VISIT:
									stData.goTake = null;
									break;
								case E_TUTORIAL_TAKETYPE.DELAY:
									stData.goTake = null;
									stData.fTime = SIXCommon.TryToParserFloat(strItems[1]);
									break;
							}
						}

						// Effects are separated by commas, and each effect needs all eight
						// space-separated fields. byte.Parse throws for non-numeric text or values
						// outside 0 to 255.
						if (false == string.IsNullOrEmpty(stTutorial.strEffect[i]))
						{
							string[] strFXs = stTutorial.strEffect[i].Split(',');
							
							for (int nFXCount = 0; nFXCount < strFXs.Length; ++nFXCount)
							{
								string[] strItems = strFXs[nFXCount].Split(' ');
								S_TutorialFX stDataFX = new S_TutorialFX();
								stDataFX.strPath = strItems[0];
								stDataFX.nX = SIXCommon.TryToParserInt(strItems[1]);
								stDataFX.nY = SIXCommon.TryToParserInt(strItems[2]);
								stDataFX.nDir = SIXCommon.TryToParserInt(strItems[3]);
								stDataFX.color = new Color32(byte.Parse(strItems[4]), byte.Parse(strItems[5]), byte.Parse(strItems[6]), byte.Parse(strItems[7]));
								stData.listFX.Add(stDataFX);
							}
						}
						
						m_listCmd.Add(stData);
					}
				}

				// Saved so completion can move the camera back.
				m_cam = EVDAZOCamera.current;
				m_vCameraPos = EVDAZOCamera.current.transform.position;
				m_nAcceptQuest = stTutorial.nAcceptQuestID;
				m_stDataXML = stTutorial;

				// An existing quest-list entry that is not new means the quest was already
				// underway. The step is then derived from game state instead of starting at zero.
				PFDlgQuestListItem dlg = PFUIDataMgr.dlgQuestList.FindItem(stTutorial.nAcceptQuestID);
				if (null != dlg && false == dlg.newQuest)
				{
					m_nStep = _FindStep();
					if (0 != m_nStep)
					{
						int nOldStep = m_nStep;
						// Walks back from the derived step, calling _Process(-1) at each index
						// until one issues a camera move. Each call creates the effects of the
						// step it visits, and m_nStep is restored afterwards.
						for (int nRevCount = nOldStep; 0 <= nRevCount; --nRevCount)
						{
							m_nStep = nRevCount;
							if (_Process(-1))
								break;
						}
						m_nStep = nOldStep;
					}
				}
				else
				{
					// A fresh start shows the accept talk with rewards disabled and begins at step
					// 0.
					_ShowTalk(stTutorial.nTalkAccept, stTutorial.nAcceptQuestID, false, true);
					m_nStep = 0;
				}

				m_IsInit = true;
			}

			// Advances the round-robin index whether or not a tutorial started.
			++m_nSelCheck;
		}
		else if (null != m_stQuest || (null == m_stQuest && 0 != m_nAcceptQuest && null != (m_stQuest = PFMgr.Inst.m_Quest.FindAccept(m_nAcceptQuest))))
		{
			// Steps advance only while the quest and reward dialogs are closed; otherwise the
			// overlay is hidden.
			if (false == PFUIDataMgr.dlgQuest.gameObject.activeSelf && false == PFUIDataMgr.dlgReward.gameObject.activeSelf)
			{
				if (m_IsInit)
				{
					_ProcessStep();
					_Process(-1);
					m_IsInit = false;
				}
				
				// Completion tears down the run: effects, command list, overlay and
				// m_nAcceptQuest. The next idle frame can then start another candidate.
				if (m_stQuest.IsPreComplete)
				{
					_ReleaseFX(m_listCmd);
					_ShowTalk(m_stDataXML.nTalkComplete, 0, true, true);
					m_IsStateUI = false;
					m_nAcceptQuest = 0;
					m_stQuest = null;
					m_listCmd.Clear();
					PFUIDataMgr.dlgWaitSelectUI.ShowWindow(false);

					// Resumes what the tutorial paused. Skill resumes nothing here, and every type
					// without its own case resets both the instant and main-food pauses.
					switch (m_stDataXML.eType)
					{
						case E_TUTORIAL_TYPE.Plant:
							PFMgr.Inst.m_Plant.ResetPause();
							break;
						case E_TUTORIAL_TYPE.Delivery:
							PFMgr.Inst.m_Delivery.pause = false;
							break;
						case E_TUTORIAL_TYPE.SeatGuide:
							PFMgr.Inst.m_NPC.pauseGuest = false;
							break;
						case E_TUTORIAL_TYPE.Skill:
							break;
						default:
							PFMgr.Inst.m_Instant.ResetPause();
							PFMgr.Inst.m_MainFood.ResetPause();
							break;
					}

					if (null != m_cam)
					{
						EVDAZOCamera cam = m_cam.GetComponent<EVDAZOCamera>();
						cam.MovePos(m_vCameraPos);
					}
				}
				else
				{
					// The item shop's menu comment hides the overlay; otherwise the overlay is
					// reopened if closed.
					if (PFUIDataMgr.dlgItemShop.isOnMenuComment)
					{
						PFUIDataMgr.dlgWaitSelectUI.ShowWindow(false);	
					}
					else if (false == PFUIDataMgr.dlgWaitSelectUI.gameObject.activeSelf)
					{
						PFUIDataMgr.dlgWaitSelectUI.ShowWindow(true);
					}

					// Runs only while steps remain. Once m_nStep reaches Count, the tutorial waits
					// for its quest to become pre-complete.
					if (m_listCmd.Count > m_nStep)
					{
						int nOldStep = m_nStep;
						int nStep = -1;
						_ProcessStep();
						_CheckStep();
						// While none of these cooking dialogs is open, the step is re-derived from
						// game state. This lets progress made outside the tutorial move it
						// forward.
						if (false == (null != PFUIDataMgr.m_dlgPizza && PFUIDataMgr.dlgPizza.gameObject.activeSelf) 
							&& false == (null != PFUIDataMgr.m_dlgPasta && PFUIDataMgr.dlgPasta.gameObject.activeSelf) 
							&& false == (null != PFUIDataMgr.m_dlgCheese && PFUIDataMgr.dlgCheese.gameObject.activeSelf)
							&& false == (null != PFUIDataMgr.m_dlgMeat && PFUIDataMgr.dlgMeat.gameObject.activeSelf)
							&& false == (null != PFUIDataMgr.m_dlgDough && PFUIDataMgr.dlgDough.gameObject.activeSelf)
							&& false == (null != PFUIDataMgr.m_dlgSource && PFUIDataMgr.dlgSource.gameObject.activeSelf))
						{
							int nSel = _FindStep();
							if (0 != nSel)
							{
								m_nStep = nSel;
								if (0 != m_nStep)
								{
									int nOldStep1 = m_nStep;
									for (int nRevCount = nOldStep1; 0 <= nRevCount; --nRevCount)
									{
										m_nStep = nRevCount;
										if (_Process(-1))
											break;
									}
									m_nStep = nOldStep1;
								}
							}
						}

						// Advances past every completed step in one frame. An EMPLOYMENT jump sets
						// m_nStep directly; otherwise the next step's target and message are
						// refreshed. For example, if steps 2 and 3 are complete, step 4 becomes
						// current this frame.
						while (m_listCmd.Count > m_nStep && _IsCompleteTake(m_listCmd[m_nStep], out nStep))
						{
							if (-1 != nStep)
								m_nStep = nStep;
							else
							{
								++m_nStep;
								_ProcessStep ();
							}
						}
						// Passing the step from the start of the frame lets _Process swap effects
						// and move the camera only when the step changed; past the last step the
						// quest is left to complete.
						if (m_listCmd.Count > m_nStep)
							_Process(nOldStep);
					}
				}
			}
			else
			{
				PFUIDataMgr.dlgWaitSelectUI.ShowWindow(false);
			}
		}
	}
	
	/// <summary>
	/// Returns true when the talk record exists and was queued into the talk dialog, whose reward
	/// flag is then set. For id 0 or a missing record it returns false and sets the reward
	/// manager's enable flag to IsEnableReward &amp;&amp; IsAutoReward.
	/// </summary>
	private bool _ShowTalk(int nTalkID, int nAcceptQuestID, bool IsEnableReward, bool IsAutoReward)
	{
		if (0 != nTalkID)
		{
			S_TalkXML stTalk = default(S_TalkXML);
			if (PFXmlMgr.Inst.m_xmlTalk.GetData (nTalkID, out stTalk))
			{
				PFUIDataMgr.dlgTalk.acceptQuest = nAcceptQuestID;

				// Empty text entries are skipped, so gaps in the talk record are allowed.
				for (int i = 0; i < stTalk.strTexts.Length; ++i)
				{
					if (false == string.IsNullOrEmpty (stTalk.strTexts[i]))
						PFUIDataMgr.dlgTalk.AddTalk(stTalk.eTargets[i], stTalk.nPos[i], stTalk.strTexts[i]);
				}
				PFUIDataMgr.dlgTalk.EnableReward(IsEnableReward);
				PFUIDataMgr.dlgTalk.show = true;

				return true;
			}
		}
		PFMgr.Inst.m_Reward.enable = (IsEnableReward) && (IsAutoReward);
		return false;
	}

	/// <summary>
	/// Maps a token by string.CompareTo equality. Any unlisted token gives Total.
	/// </summary>
	private E_TUTORIAL_UITYPE _GetTypeUI(string strItem)
	{
		if (0 == strItem.CompareTo("UI"))
			return E_TUTORIAL_UITYPE.UI;
		else if (0 == strItem.CompareTo("OBJECT"))
			return E_TUTORIAL_UITYPE.OBJECT;
		else if (0 == strItem.CompareTo("OBJECT2st"))
			return E_TUTORIAL_UITYPE.OBJECT2st;
		else if (0 == strItem.CompareTo("MAINCOOK"))
			return E_TUTORIAL_UITYPE.MAINCOOK;
		else if (0 == strItem.CompareTo("MAINCOOKSTATE"))
			return E_TUTORIAL_UITYPE.MAINCOOKSTATE;
		else if (0 == strItem.CompareTo("INSTANTCOOK"))
			return E_TUTORIAL_UITYPE.INSTANTCOOK;
		else if (0 == strItem.CompareTo("INSTANTCOOKSTATE"))
			return E_TUTORIAL_UITYPE.INSTANTCOOKSTATE;
		else if (0 == strItem.CompareTo("PLANTSTATE"))
			return E_TUTORIAL_UITYPE.PLANTSTATE;
		else if (0 == strItem.CompareTo("TOOL"))
			return E_TUTORIAL_UITYPE.TOOL;
		else if (0 == strItem.CompareTo("EMPLOYMENT"))
			return E_TUTORIAL_UITYPE.EMPLOYMENT;
		else if (0 == strItem.CompareTo("DELIVERY"))
			return E_TUTORIAL_UITYPE.DELIVERY;
		else if (0 == strItem.CompareTo("SEATGUIDE"))
			return E_TUTORIAL_UITYPE.SEATGUIDE;
		else if (0 == strItem.CompareTo("TABLECLEAR"))
			return E_TUTORIAL_UITYPE.TABLECLEAR;
		else if (0 == strItem.CompareTo("SKILL"))
			return E_TUTORIAL_UITYPE.SKILL;
		else if (0 == strItem.CompareTo("SOCIALSHOP"))
			return E_TUTORIAL_UITYPE.SOCIALSHOP;
		else if (0 == strItem.CompareTo("INTERIORITEM"))
			return E_TUTORIAL_UITYPE.INTERIORITEM;
		return E_TUTORIAL_UITYPE.Total;
	}
	
	/// <summary>
	/// Same mapping for take tokens; any unlisted token gives Total.
	/// </summary>
	private E_TUTORIAL_TAKETYPE _GetTypeTake(string strItem)
	{
		if (0 == strItem.CompareTo("UI"))
			return E_TUTORIAL_TAKETYPE.UI;
		else if (0 == strItem.CompareTo("UITOGGLE"))
			return E_TUTORIAL_TAKETYPE.UITOGGLE;
		else if (0 == strItem.CompareTo("QUEST"))
			return E_TUTORIAL_TAKETYPE.QUEST;
		else if (0 == strItem.CompareTo("VIEW"))
			return E_TUTORIAL_TAKETYPE.VIEW;
		else if (0 == strItem.CompareTo("QUESTTARGET"))
			return E_TUTORIAL_TAKETYPE.QUESTTARGET;
		else if (0 == strItem.CompareTo("EMPLOYMENT"))
			return E_TUTORIAL_TAKETYPE.EMPLOYMENT;
		else if (0 == strItem.CompareTo("DELIVERY"))
			return E_TUTORIAL_TAKETYPE.DELIVERY;
		else if (0 == strItem.CompareTo("SEATGUIDE"))
			return E_TUTORIAL_TAKETYPE.SEATGUIDE;
		else if (0 == strItem.CompareTo("DELAY"))
			return E_TUTORIAL_TAKETYPE.DELAY;
		else if (0 == strItem.CompareTo("TABLECLEAR"))
			return E_TUTORIAL_TAKETYPE.TABLECLEAR;
		else if (0 == strItem.CompareTo("SKILL"))
			return E_TUTORIAL_TAKETYPE.SKILL;
		else if (0 == strItem.CompareTo("VISIT"))
			return E_TUTORIAL_TAKETYPE.VISIT;
		return E_TUTORIAL_TAKETYPE.Total;
	}
	
	/// <summary>
	/// Returns true when the step's condition holds. nStep is -1 except for an EMPLOYMENT jump. UI
	/// and UITOGGLE targets missing at parse time are looked up again on each call until found.
	/// </summary>
	private bool _IsCompleteTake(S_Tutorial stData, out int nStep)
	{
		nStep = -1;
		switch (stData.eTakeType)
		{
			case E_TUTORIAL_TAKETYPE.UI:
			{
				if (null == stData.goTake && false == string.IsNullOrEmpty(stData.strTakeResID))
				{
					if (null != (stData.goTake = QUADELORMgr.Inst.FindChild(stData.strTakeResID)))
						stData.strTakeResID = null;
				}
				if (null != stData.goTake)
				{
					// nTake 1 completes when the object is active in the hierarchy; any other
					// value completes when it is inactive.
					if ((1 == stData.nTake) == stData.goTake.activeInHierarchy)
						return true;
				}
			} break;
			case E_TUTORIAL_TAKETYPE.UITOGGLE:
			{
				if (null == stData.goTake && false == string.IsNullOrEmpty(stData.strTakeResID))
				{
					if (null != (stData.goTake = QUADELORMgr.Inst.FindChild(stData.strTakeResID)))
					{
						if (null != (stData.toggle = stData.goTake.GetComponent<QUADELORToggle>()))
							stData.strTakeResID = null;
					}
				}
				if (null != stData.toggle)
				{
					// Same rule applied to the toggle's checked state. The toggle is looked for
					// only when the object was found by name here.
					if ((1 == stData.nTake) == stData.toggle.isChecked)
						return true;
				}
			} break;
			case E_TUTORIAL_TAKETYPE.QUEST:
			{
				S_Quest stQuest = PFMgr.Inst.m_Quest.FindAccept(stData.nTake);
				if (null != stQuest && stQuest.IsPreComplete)
					return true;
			} break;
			case E_TUTORIAL_TAKETYPE.VIEW:
			{
				// A nonzero nTake completes when the functionality camera is active; zero
				// completes when it is inactive.
				if ((0 != stData.nTake) == PFData.Inst.cameraFunctionality.gameObject.activeSelf)
					return true;
			} break;
			case E_TUTORIAL_TAKETYPE.QUESTTARGET:
			{
				if (PFMgr.Inst.m_Quest.IsTargetComplete(m_nAcceptQuest, stData.nTake))
					return true;
			} break;
			case E_TUTORIAL_TAKETYPE.EMPLOYMENT:
			{
				// Always completes. It jumps to step nTake when employment is enabled and
				// otherwise advances by one.
				if (PFMgr.Inst.m_NPC.IsEnableEmployment())
					nStep = stData.nTake;
				return true;
			}
			// DELIVERY, TABLECLEAR and SKILL never complete here, so those steps stay current
			// until the step is re-derived or the quest completes.
			case E_TUTORIAL_TAKETYPE.DELIVERY:
			{
			} break;
			case E_TUTORIAL_TAKETYPE.SEATGUIDE:
			{
				// Completes only for selector 0 once the seat panel is disabled while seat items
				// exist.
				if (0 == stData.nTake
				    && false == PFUIDataMgr.dlgSeatState.uiPanel.enabled
				    && 0 < PFUIDataMgr.dlgSeatState.listDlgItem.Count)
				{
					return true;
				}
			} break;
			case E_TUTORIAL_TAKETYPE.DELAY:
			{
				// fTick grows only inside _Process, so the delay counts frames where _Process ran.
				if (stData.fTick > stData.fTime)
					return true;
			} break;
			case E_TUTORIAL_TAKETYPE.TABLECLEAR:
			{
			} break;
			case E_TUTORIAL_TAKETYPE.SKILL:
			{
			} break;
			case E_TUTORIAL_TAKETYPE.VISIT:
			{
				if (PFMgr.Inst.m_Friend.IsThemeFriend(PFMgr.Inst.m_Friend.index))
					return true;
			} break;
		}

		return false;
	}

	/// <summary>
	/// Resolves the current step's target. Steps with nID other than -1 are looked up in live game
	/// state, names kept from parsing are retried, and then the overlay target and step message are
	/// set.
	/// </summary>
	private void _ProcessStep()
	{
		if (m_listCmd.Count > m_nStep)
		{
			if (-1 != m_listCmd[m_nStep].nID)
			{
				S_Instant stInstant = null;
				S_MainFood stMainFood = null;
				S_PlantUnit stPlantUnit = null;
				S_Delivery stDelivery = null;
				PFDlgClearState dlgClearState = null;
				PFDlgSpellState dlgSpell = null;
				
				m_IsStateUI = false;

				switch(m_listCmd[m_nStep].eUIType)
				{
					case E_TUTORIAL_UITYPE.MAINCOOK:
						if (null != (stMainFood = PFMgr.Inst.m_MainFood.FindCooking(m_listCmd[m_nStep].nID)))
						{
							m_listCmd[m_nStep].goUIObj = stMainFood.objectMainFood.gameObject;
							m_listCmd[m_nStep].goUI = stMainFood.objectMainFood.gameObject;
							m_listCmd[m_nStep].IsUIScreen = true;
							m_IsStateUI = true;
						}
						break;
					case E_TUTORIAL_UITYPE.OBJECT:
					case E_TUTORIAL_UITYPE.OBJECT2st:
						break;
					case E_TUTORIAL_UITYPE.INSTANTCOOK:
						if (null != (stInstant = PFMgr.Inst.m_Instant.FindCooking(m_listCmd[m_nStep].nID)))
						{
							m_listCmd[m_nStep].goUIObj = stInstant.objectInstant.gameObject;
							m_listCmd[m_nStep].goUI = stInstant.objectInstant.gameObject;
							m_listCmd[m_nStep].IsUIScreen = true;
						}
						break;
					case E_TUTORIAL_UITYPE.MAINCOOKSTATE:
						if (null != (stMainFood = PFMgr.Inst.m_MainFood.FindCookingComplete(m_listCmd[m_nStep].nID)))
						{
							m_listCmd[m_nStep].goUIObj = stMainFood.objectMainFood.gameObject;
							m_listCmd[m_nStep].goUI = stMainFood.objectMainFood.dlgMainFoodState.uiImageBG.gameObject;
							m_listCmd[m_nStep].IsUIScreen = false;
							m_IsStateUI = true;
						}
						break;
					case E_TUTORIAL_UITYPE.INSTANTCOOKSTATE:
						if (null != (stInstant = PFMgr.Inst.m_Instant.FindCookingComplete(m_listCmd[m_nStep].nID)))
						{
							m_listCmd[m_nStep].goUIObj = stInstant.objectInstant.gameObject;
							m_listCmd[m_nStep].goUI = stInstant.objectInstant.dlgInstantState.uiImageIcon.gameObject;
							m_listCmd[m_nStep].IsUIScreen = false;
							m_IsStateUI = true;
						}
						break;
					case E_TUTORIAL_UITYPE.PLANTSTATE:
						// Tries the harvest for nID first, then nID2. Nothing is set when the
						// plant has no state dialog.
						if (null != (stPlantUnit = PFMgr.Inst.m_Plant.FindHarvest(m_listCmd[m_nStep].nID))
							|| null != (stPlantUnit = PFMgr.Inst.m_Plant.FindHarvest(m_listCmd[m_nStep].nID2)))
						{
							if (null != stPlantUnit.objectPlantUnit.dlgState)
							{
								m_listCmd[m_nStep].cam = PFData.Inst.cameraFunctionality;
								m_listCmd[m_nStep].goUIObj = stPlantUnit.objectPlantUnit.gameObject;
								m_listCmd[m_nStep].goUI = stPlantUnit.objectPlantUnit.dlgState.uiImageIcon.gameObject;
								m_listCmd[m_nStep].IsUIScreen = false;
							}
						}
						break;
					case E_TUTORIAL_UITYPE.DELIVERY:
						if (null != (stDelivery = PFMgr.Inst.m_Delivery.FindReady()))
						{
							m_listCmd[m_nStep].goUIObj = stDelivery.objDelivery.gameObject;
							m_listCmd[m_nStep].goUI = stDelivery.objDelivery.dlgState.uiImageIcon.gameObject;
							m_listCmd[m_nStep].IsUIScreen = false;
						}
						break;
					case E_TUTORIAL_UITYPE.SEATGUIDE:
						// Selector 0 targets the main seat dialog. Otherwise the loop does not
						// break, so the last active item in the list is the one kept.
						if (0 == m_listCmd[m_nStep].nTake)
						{
							m_listCmd[m_nStep].goUIObj = PFUIDataMgr.dlgSeatState.target;
							m_listCmd[m_nStep].goUI = PFUIDataMgr.dlgSeatState.uiImageIcon.gameObject;
							m_listCmd[m_nStep].nID = -1;
							m_listCmd[m_nStep].IsUIScreen = false;
						}
						else if (0 < PFUIDataMgr.dlgSeatState.listDlgItem.Count)
						{
							foreach (PFDlgSeatState dlg in PFUIDataMgr.dlgSeatState.listDlgItem)
							{
								if (false == dlg.gameObject.activeSelf)
									continue;
								
								m_listCmd[m_nStep].goUIObj = dlg.target;
								m_listCmd[m_nStep].goUI = dlg.uiImageIcon.gameObject;
								m_listCmd[m_nStep].nID = -1;
								m_listCmd[m_nStep].IsUIScreen = false;
							}
						}
						break;
					case E_TUTORIAL_UITYPE.TABLECLEAR:
						if (null != (dlgClearState = PFUIDataMgr.FindDlgClearState()))
						{
							m_listCmd[m_nStep].goUIObj = dlgClearState.uiPosWorld2Screen.target;
							m_listCmd[m_nStep].goUI = dlgClearState.uiImageIcon.gameObject;
							m_listCmd[m_nStep].IsUIScreen = false;
							m_listCmd[m_nStep].nID = -1;
						}
						break;
					case E_TUTORIAL_UITYPE.SKILL:
						if (null != (dlgSpell = PFMgr.Inst.m_NPC.FindWorkerSpell()))
						{
							m_listCmd[m_nStep].goUIObj = dlgSpell.target;
							m_listCmd[m_nStep].goUI = dlgSpell.uiImageIcon.gameObject;
							m_listCmd[m_nStep].IsUIScreen = true;
							m_listCmd[m_nStep].nID = -1;
						}
						break;
					case E_TUTORIAL_UITYPE.SOCIALSHOP:
						if (null != PFMgr.Inst.m_SocialShop.obj)
						{
							m_listCmd[m_nStep].cam = PFData.Inst.cameraFunctionality;
							m_listCmd[m_nStep].nID = -1;
							m_listCmd[m_nStep].goUIObj = PFMgr.Inst.m_SocialShop.obj.gameObject;
							m_listCmd[m_nStep].goUI = PFMgr.Inst.m_SocialShop.obj.gameObject;
							m_listCmd[m_nStep].IsUIScreen = true;
						}
						break;
					case E_TUTORIAL_UITYPE.INTERIORITEM:
						GameObject goFind = PFMgr.Inst.m_Interior.FindGameObject();
						if (null != goFind)
						{
							m_listCmd[m_nStep].cam = PFData.Inst.cameraInterior;
							m_listCmd[m_nStep].nID = -1;
							m_listCmd[m_nStep].goUIObj = goFind;
							m_listCmd[m_nStep].goUI = goFind;
							m_listCmd[m_nStep].IsUIScreen = true;
						}
						break;
				}
			}
			else
			{
				// For a MAINCOOK step whose nID is -1, an open pizza dialog is closed.
				if (E_TUTORIAL_UITYPE.MAINCOOK == m_listCmd[m_nStep].eUIType)
				{
					if (PFUIDataMgr.dlgPizza.gameObject.activeSelf)
						PFUIDataMgr.dlgPizza.ShowWindow(false);
				}
			}

			if (null == m_listCmd[m_nStep].goUI && false == string.IsNullOrEmpty(m_listCmd[m_nStep].strResID))
			{
				if (null != (m_listCmd[m_nStep].goUI = QUADELORMgr.Inst.FindChild(m_listCmd[m_nStep].strResID)))
					m_listCmd[m_nStep].strResID = null;
			}

			// The overlay is shown only for a target active in the hierarchy.
			if (null != m_listCmd[m_nStep].goUI && m_listCmd[m_nStep].goUI.activeInHierarchy)
			{
				PFUIDataMgr.dlgWaitSelectUI.uiScreen = m_listCmd[m_nStep].IsUIScreen;
				PFUIDataMgr.dlgWaitSelectUI.mainCamera = m_listCmd[m_nStep].cam;
				PFUIDataMgr.dlgWaitSelectUI.target = m_listCmd[m_nStep].goUI;
				PFUIDataMgr.dlgWaitSelectUI.showArrow = m_listCmd[m_nStep].IsShowArrow;
				if (false == PFUIDataMgr.dlgWaitSelectUI.goScreen.activeSelf)
					PFUIDataMgr.dlgWaitSelectUI.goScreen.SetActive(true);
			}
			else
			{
				if (PFUIDataMgr.dlgWaitSelectUI.goScreen.activeSelf)
					PFUIDataMgr.dlgWaitSelectUI.goScreen.SetActive(false);
				// When the target is missing or inactive, the overlay is hidden and the step keeps
				// re-resolving live objects on later frames.
			}

			// Messages are read by step index; an empty entry hides the popup.
			if (false == string.IsNullOrEmpty(m_stDataXML.strMsg[m_nStep]))
			{
				if (false == PFUIDataMgr.dlgWaitSelectUI.goPopupMessage.activeSelf)
					PFUIDataMgr.dlgWaitSelectUI.goPopupMessage.SetActive(true);

				PFUIDataMgr.dlgWaitSelectUI.uiLabelMessage.text = m_stDataXML.strMsg[m_nStep];
				PFUIDataMgr.dlgWaitSelectUI.isMsgBottom = m_stDataXML.IsMsgBottom[m_nStep];
			}
			else
			{
				if (PFUIDataMgr.dlgWaitSelectUI.goPopupMessage.activeSelf)
					PFUIDataMgr.dlgWaitSelectUI.goPopupMessage.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When the step changed, or on every call for a SKILL step past step 0, it releases the old
	/// step's effects, creates the new ones, and queues a camera move to the center of goUIObj's
	/// layer-widget rectangle. UI and EMPLOYMENT steps do not queue a move. It returns true only
	/// when a queued move was issued this call.
	/// </summary>
	private bool _Process(int nOldStep)
	{
		bool IsMoveSync = false;

		if ((nOldStep != m_nStep && m_listCmd.Count > m_nStep)
		    || (0 < m_nStep && m_listCmd.Count > m_nStep && E_TUTORIAL_UITYPE.SKILL == m_listCmd[m_nStep].eUIType)
		   )
		{
			// A negative nOldStep, as passed on first processing, skips the release.
			if (0 <= nOldStep)
				_ReleaseFX(m_listCmd[nOldStep]);
			if (m_listCmd.Count > m_nStep)
				_CreateFX(m_listCmd[m_nStep]);
			if (null != m_listCmd[m_nStep].goUIObj
				&& E_TUTORIAL_UITYPE.UI != m_listCmd[m_nStep].eUIType
				&& E_TUTORIAL_UITYPE.EMPLOYMENT != m_listCmd[m_nStep].eUIType)
			{
				GameObject goObj = m_listCmd[m_nStep].goUIObj;
				Camera cam = m_listCmd[m_nStep].cam;
				
				if (null != goObj)
				{
					EVDAZOLayerWidget layer2DWidget = goObj.GetComponent<EVDAZOLayerWidget>();
					if (null != layer2DWidget)
					{
						Rect rt = layer2DWidget.rect;
						m_cam2DMove = cam.GetComponent<EVDAZOCamera>();
						// The center is the rectangle midpoint; x 100 with width 40 gives 120.
						m_vMoveCamera.x = rt.x + rt.width / 2.0f;
						m_vMoveCamera.y = rt.y + rt.height / 2.0f;
						m_vMoveCamera.z = 0.0f;
						m_IsMoveCamera = true;
					}
				}
			}
		}
		
		// The move is applied only once the step's camera is the current one, so a move queued for
		// another camera waits.
		if (m_IsMoveCamera && null != m_cam2DMove && EVDAZOCamera.current == m_cam2DMove.GetComponent<Camera>())
		{
			// SKILL steps move at once, even while the camera is moving; other steps wait until
			// the camera stops.
			if (E_TUTORIAL_UITYPE.SKILL == m_listCmd[m_nStep].eUIType
				|| (E_TUTORIAL_UITYPE.SKILL != m_listCmd[m_nStep].eUIType && false == m_cam2DMove.IsMoving()))
			{
				m_cam2DMove.MovePos(m_vMoveCamera);
				m_IsMoveCamera = false;
				IsMoveSync = true;
			}
		}
		
		if (m_listCmd[m_nStep].eTakeType == E_TUTORIAL_TAKETYPE.DELAY)
			m_listCmd[m_nStep].fTick += Time.deltaTime;
		
		return IsMoveSync;
	}
	
	/// <summary>
	/// Each effect is spawned from the package data or from Resources, placed under the furniture
	/// panel at its tile position, and tinted and turned from its parsed fields. A missing resource
	/// returns at once, so the effects after it are not created.
	/// </summary>
	private void _CreateFX(S_Tutorial stData)
	{
		foreach (S_TutorialFX stDataFX in stData.listFX)
		{
			GameObject goFX = null;
			if (PFResource.m_IsPackage)
			{
				byte[] bytes = EVDAZOPackageMgr.Inst.Find("Item.tt.bytes").Find(stDataFX.strPath);
				if (null == bytes)
					return;
				goFX = EVDAZOPrefab2Package.Data2GameObject(bytes);
			}
			else
			{
				Object fResource = Resources.Load(stDataFX.strPath);
				if (null == fResource)
					return;
				goFX = Object.Instantiate(fResource) as GameObject;
			}
			
			stDataFX.go = goFX;
			stDataFX.go.hideFlags = HideFlags.DontSave;
			stDataFX.go.name = "Tutorial";
			stDataFX.go.transform.parent = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).cachedTransform;
			stDataFX.go.layer = LayerMask.NameToLayer("Interior");
			stDataFX.go.transform.localPosition = EVDAZOIsoMetric.GetSel2Pixel(PFConfig.m_ptTileSize, stDataFX.nX, stDataFX.nY, true);
			EVDAZOLayerImage sxPlaceImage = stDataFX.go.GetComponent<EVDAZOLayerImage>();
			sxPlaceImage.atlas = EVDAZOTexturePool.Inst.FindAtlas(sxPlaceImage.spriteName);
			sxPlaceImage.color = stDataFX.color;
			sxPlaceImage.depth = -1;
			EVDAZOLayerImage.SetDirection(stDataFX.go, stDataFX.nDir);
		}
	}

	/// <summary>
	/// Destroys every step's effects, then empties the list itself.
	/// </summary>
	private void _ReleaseFX(List<S_Tutorial> listData)
	{
		foreach (S_Tutorial stData in listData)
			_ReleaseFX(stData);
		listData.Clear();
	}
	
	private void _ReleaseFX(S_Tutorial stData)
	{
		foreach (S_TutorialFX stDataFX in stData.listFX)
			_ReleaseFX(stDataFX);
	}
	
	/// <summary>
	/// Nulling go lets release run more than once on the same effect.
	/// </summary>
	private void _ReleaseFX(S_TutorialFX stDataFX)
	{
		if (null != stDataFX && null != stDataFX.go)
		{
			Object.Destroy(stDataFX.go);
			stDataFX.go = null;
		}
	}
	
	/// <summary>
	/// Runs only on the last step. It scans backward for the latest step whose take is complete and
	/// moves there, or to its jump target. With 5 steps where only step 2 is complete, m_nStep
	/// becomes 2.
	/// </summary>
	private void _CheckStep()
	{
		if ((m_listCmd.Count - 1) != m_nStep)
			return;

		int nStep = -1;
		for (int i = m_listCmd.Count - 1; 0 <= i; --i)
		{
			if (_IsCompleteTake(m_listCmd[i], out nStep))
			{
				m_nStep = (-1 != nStep) ? nStep : i;
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the first step index with the given UI type, or -1 when none has it.
	/// </summary>
	private int _FindSelCmd(E_TUTORIAL_UITYPE eType)
	{
		for (int i = 0; i < m_listCmd.Count; ++i)
		{
			if (eType == m_listCmd[i].eUIType)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Derives a step from game state and returns 0 for SocialShop and FriendHelp. Each VIEW step
	/// whose camera state already matches moves the result to it, and the first mismatched one ends
	/// the scan. A cooking step with cooking in progress moves the result to itself. When the food
	/// is finished, the next step of the matching state type is returned directly.
	/// </summary>
	private int _FindStep()
	{
		E_TUTORIAL_UITYPE eType = E_TUTORIAL_UITYPE.Total;
		int nSel = 0;

		if (E_TUTORIAL_TYPE.SocialShop != m_stDataXML.eType
			&& E_TUTORIAL_TYPE.FriendHelp != m_stDataXML.eType)
		{
			for (int i = 0; i < m_listCmd.Count; ++i)
			{
				if (E_TUTORIAL_TAKETYPE.VIEW == m_listCmd[i].eTakeType)
				{
					if ((0 != m_listCmd[i].nTake) == PFData.Inst.cameraFunctionality.gameObject.activeSelf)
						nSel = i;
					else
						break;
				}
				else
				{
					if (E_TUTORIAL_UITYPE.Total != eType && eType == m_listCmd[i].eUIType)
						return i;
					
					switch (m_listCmd[i].eUIType)
					{
						case E_TUTORIAL_UITYPE.MAINCOOK:
							if (null != PFMgr.Inst.m_MainFood.FindCookingComplete(m_listCmd[i].nID))
								eType = E_TUTORIAL_UITYPE.MAINCOOKSTATE;
							else if (null != PFMgr.Inst.m_MainFood.FindCooking(m_listCmd[i].nID))
								nSel = i;
							break;
						case E_TUTORIAL_UITYPE.INSTANTCOOK:
							if (null != PFMgr.Inst.m_Instant.FindCookingComplete(m_listCmd[i].nID))
								eType = E_TUTORIAL_UITYPE.INSTANTCOOKSTATE;
							else if (null != PFMgr.Inst.m_Instant.FindCooking(m_listCmd[i].nID))
								nSel = i;
							break;
					}
				}
			}
		}

		return nSel;
	}

	/// <summary>
	/// True while edit mode is open or screen effects are pending; gated tutorial types then wait
	/// for another frame.
	/// </summary>
	private bool _IsShowUI()
	{
		if (PFUIDataMgr.dlgEditMode.gameObject.activeSelf)
			return true;

		if (false == PFUIDataMgr.dlgScreenEffect.IsEmptyItem())
			return true;

		return false;
	}
}
