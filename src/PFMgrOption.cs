/*
 * Holds the player's option values, saves them to PlayerPrefs under fixed keys and restores them
 * with defaults, applying sound volumes on load. Push flags are stored one per E_PUSH value, under
 * PushMsg0 through PushMsg4.
 */
using UnityEngine;

public class PFMgrOption
{
    /// <summary>
    /// Total is the count of the real entries; it sizes m_nPushMsg and bounds the save and load
    /// loops.
    /// </summary>
    public enum E_PUSH { CompleteFood, CompleteDailyVM, EnablePlantsHarvest, CompleteShopOrder, Event, Total }
    public int m_nRender = 0;
    public int m_nLowMode = 0;
    public int m_nBGM = 1;
    public int m_nFX = 1;
    public int[] m_nPushMsg = new int[(int)E_PUSH.Total];
    public int m_nTexture = 1;
    public int m_nMiniGame = 1;

    public int m_nHelpSkill = 1;
    public int m_nMiniGameDiff = 1;
    public int m_nMiniGameNormal = 1;

    public static float timeScale = 1.0f;
    /// <summary>
    /// Only acts when m_nRender is 0. Pausing writes a scale of 0 both to the static timeScale and
    /// to the layer widget.
    /// </summary>
    public void PlayTimer(bool IsPlay)
    {
        if (0 == m_nRender)
        {
            if(IsPlay)
            {
                timeScale = 1.0f;
            }
            else
            {
                timeScale = 0.0f;
            }
            EVDAZOLayerWidget.TIME_SCALE = timeScale;
        }
    }

    public void Save()
    {
        // Texture is derived from low mode before saving: low mode 0 stores texture 1, and any
        // other value stores 0.
        if (0 == m_nLowMode)
            m_nTexture = 1;
        else
            m_nTexture = 0;

        PlayerPrefs.SetInt("BGM", m_nBGM);
        PlayerPrefs.SetInt("FX", m_nFX);

        PlayerPrefs.SetInt("HelpSkill", m_nHelpSkill);
        PlayerPrefs.SetInt("MiniGameDiff", m_nMiniGameDiff);
        PlayerPrefs.SetInt("MiniGameNormal", m_nMiniGameNormal);

        for (int i = 0; i < (int)E_PUSH.Total; i++)
            PlayerPrefs.SetInt("PushMsg" + i.ToString(), m_nPushMsg[i]);
        PlayerPrefs.SetInt("Texture", m_nTexture);
        PlayerPrefs.SetInt("Render", m_nRender);
        PlayerPrefs.SetInt("MiniGame", m_nMiniGame);
        PlayerPrefs.SetInt("LowMode", m_nLowMode);
    }

    public void Load()
    {
        // The defaults come from the sound manager's volumes scaled to whole numbers, so 0.8
        // becomes 80.
        m_nBGM = PlayerPrefs.GetInt("BGM", (int)(PFSoundMgr.Inst.volumBGM * 100));
        m_nFX = PlayerPrefs.GetInt("FX", (int)(PFSoundMgr.Inst.volumFX * 100));
        m_nHelpSkill = PlayerPrefs.GetInt("HelpSkill", 1);
        m_nMiniGameDiff = PlayerPrefs.GetInt("MiniGameDiff", 1);
        m_nMiniGameNormal = PlayerPrefs.GetInt("MiniGameNormal", 1);
        PFSoundMgr.Inst.SetVolumeBGM(m_nBGM);
        PFSoundMgr.Inst.SetVolumeFX(m_nFX);
        for (int i = 0; i < (int)E_PUSH.Total; i++)
            m_nPushMsg[i] = PlayerPrefs.GetInt("PushMsg" + i.ToString(), i == (int)E_PUSH.EnablePlantsHarvest ? 0 : 1);
        m_nTexture = PlayerPrefs.GetInt("Texture", 1);
        m_nRender = PlayerPrefs.GetInt("Render", 0);
        m_nMiniGame = PlayerPrefs.GetInt("MiniGame", 1);
        m_nLowMode = PlayerPrefs.GetInt("LowMode", 0);

        // Whatever was stored, m_nRender ends at 0, so PlayTimer acts after Load.
        m_nRender = 0;
    }
}
