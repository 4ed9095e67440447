using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Button/RadioButton")]
[ExecuteInEditMode] 
/// 이것의 Parent가 있다면 이것은 Parent 없이 Button이 객체가 된다.
/// 이것이 Parent는 QUADELORGrid만이 가능하다.
/// 
/// 사용법 ( Button갯수나 QUADELORToggle에 값만 조정해주면 된다. )
///          RadioButton
///          - QUADELORWidget
///          - QUADELORImage
///          - PanelUIGrid
///              - Button1 ( QUADELORToggle 속성 Checked말고 나머지 하나추가 - 버튼 뒤 이미지 세팅 )
///              - Button2 ( 위와같은 설정 )
/// 
/// 1. 모든 Button에 QUADELORToggle 추가
/// 2. 선택된Button에 QUADELORToggle is Checked가 체크는 선택용이고 
/// 3. RadioButton값에 sel(Int) 값만 바꾸면 버튼이 on/off로 바뀐다. 
/// 4. RadioButton에 List<QUADELORToggle>은 입력안해도 가능 - 입력시 성능 UP => 갯수 많아질수록 체감가능
/// 
/// Play에서 사용시 sel(Int)값으로 변경시 해당 번호의 QUADELORToggle 이벤트가 발생된다.
/// == Edit에서 sel값을 변경해도 On/Off 는 동작이 안됨 ==
public class QUADELORRadioButton : QUADELORGrid 
{
    bool m_IsPlayMode;
    
    [SerializeField] List<QUADELORToggle> m_Toggle = new List<QUADELORToggle>();

    /// <summary>
    /// -1 means nothing is selected.
    /// </summary>
    [SerializeField] int m_nSel = -1;   // 선택된 Index ( 변경시 == Play모드 에서는 Button OnClick이 발생

    List<int> m_listDepth = new List<int>();  

    public List<QUADELORToggle> listToggle
    {
        get { return m_Toggle; }
        set  { m_Toggle = value;}
    }

    public int sel
    {
        get { return m_nSel; } 
        set
        {
            if (m_nSel != value)
            {
                m_nSel = value;

                // Only in play mode does changing sel fire the matching toggle's press or click.
                if (m_IsPlayMode)
                {
                    foreach (QUADELORToggle toggle in m_Toggle)
                    {
                        if (toggle.radioindex == value)
                        {
                            if (toggle.pressType)
                            {
                                toggle.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                            }
                            else
                            {
                                toggle.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    void Awake()
    {
        m_IsPlayMode =  Application.isPlaying;

        foreach (QUADELORToggle toggle in m_Toggle)
        {
            // The depths of all toggles are collected and sorted once, and SwapToggle hands them
            // back out.
            m_listDepth.Add(toggle.image.depth);
        }

        m_listDepth.Sort();
    }

    /// 토글을 바꾼다 ( 모든 토글의 선택값 변경, 선택한것의 depth를 낮춤 )
    public void SwapToggle(int nIndex)
    {
        // The chosen toggle gets the highest collected depth and the rest take the lower ones in
        // list order, so each depth is used once. The index must be within the toggle list.
        int nDepthIndex = 0;
        for (int i = 0; i < m_Toggle.Count; i++)
        {
            m_Toggle[i].image.MakePixelPerfect();
            m_Toggle[i].isChecked = (nIndex == i) ? true : false;
            if (nIndex == i)
            {
                m_Toggle[i].image.depth = m_listDepth[m_listDepth.Count - 1];
            }
            else
            {
                m_Toggle[i].image.depth = m_listDepth[nDepthIndex];
                nDepthIndex++;
            }
        }
        m_nSel = nIndex;
    }
}
