/*
 * Holds account and session data for the current user: server and account indexes, credentials,
 * device and social identifiers, URLs and load flags. The ID comes from the stored value or from
 * the SDK manager, depending on the login mode. The in-app gold and cash counts and rates live
 * inside SIXValueCrypt wrappers, and Destroy resets only the load flag.
 */
using UnityEngine;
using System.Security;
using System.Security.Cryptography;

public class PFMgrAccount
{
    public string strIndex;               // ** : server index
    public string strAccountIndex;
    public string strKey;

    // 별도로 유지하는 이유. 암호화 문제(암호화를 쓰면 로딩속도가 느려짐)
    public string strID { 
        // Only the getter depends on the login mode; the setter always writes m_strID, which is
        // read back only under normal login.
        get 
        { 
            if (E_LOGIN.Normal == PFConfig.m_eLogin){
                return m_strID;
            }
            else
            {
                return ChinaSDKManager.Inst.id;
            }
        } 
        set { m_strID = value; }
    }

    public string strPassword;            // ** : client password
    public string strPasswordInput;
	public string strDeviceToken;
	public string strNickName;
	public string strFBID;
    public string strPatchURL;
	public string strEventURL;
	public string strNotice;

    public bool IsLoadComplete;
    public bool IsLogout;
    public bool IsCreateChar;               // 케릭터 생성 여부
    private string m_strID = string.Empty;                      // ** : client id

    private SIXValueCrypt m_vcInAppGoldCount;
    private SIXValueCrypt m_vcInAppCashCount;
    private SIXValueCrypt m_vcInAppGoldRate;
    private SIXValueCrypt m_vcInAppCashRate;

    /// <summary>
    /// Each wrapper is created from 0 on its first get or set, so these properties can be used
    /// before any value is assigned.
    /// </summary>
    public int nInAppGoldCount { 
        get 
        {
            if (null == m_vcInAppGoldCount) m_vcInAppGoldCount = new SIXValueCrypt(0);
            return m_vcInAppGoldCount.value;
        }
        set
        {
            if (null == m_vcInAppGoldCount) m_vcInAppGoldCount = new SIXValueCrypt(0);
            m_vcInAppGoldCount.value = value;
        }
    }
    public int nInAppCashCount {
        get 
        {
            if (null == m_vcInAppCashCount) m_vcInAppCashCount = new SIXValueCrypt(0);
            return m_vcInAppCashCount.value;
        }
        set
        {
            if (null == m_vcInAppCashCount) m_vcInAppCashCount = new SIXValueCrypt(0);
            m_vcInAppCashCount.value = value;
        }
    }
    public int nInAppGoldRate {
        get
        {
            if (null == m_vcInAppGoldRate) m_vcInAppGoldRate = new SIXValueCrypt(0);
            return m_vcInAppGoldRate.value;
        }
        set
        {
            if (null == m_vcInAppGoldRate) m_vcInAppGoldRate = new SIXValueCrypt(0);
            m_vcInAppGoldRate.value = value;
        }
    }
    public int nInAppCashRate {
        get 
        {
            if (null == m_vcInAppCashRate) m_vcInAppCashRate = new SIXValueCrypt(0);
            return m_vcInAppCashRate.value;
        }
        set
        {
            if (null == m_vcInAppCashRate) m_vcInAppCashRate = new SIXValueCrypt(0);
            m_vcInAppCashRate.value = value;
        }
    }

    /// <summary>
    /// Credentials, IDs and in-app values survive this reset and a PFMgr teardown.
    /// </summary>
    public void Destroy()
    {
        IsLoadComplete = false;
    }
}
