/*
 * Draws one reward row as either an atlas sprite or a standalone texture, both scaled to 48x48,
 * and shows only the widget in use.
 */
using UnityEngine;

public class PFDlgPopupGetItemItem : MonoBehaviour
{
    public QUADELORImage uiImageItem = null;
    public QUADELORTexture uiTextureItem = null;
    public QUADELORLabel uiLabelAmount;
    
    private Material m_material = null;
    
    public void SetImage(string strAtlas, string strSpriteName)
    {
	    uiImageItem.atlas = PFResource.FindAtlas(strAtlas);
	    uiImageItem.spriteName = strSpriteName;
	    QUADELORWidget.ReSizeImage(uiImageItem, new Vector2(48f, 48f));

        uiTextureItem.gameObject.SetActive(false);
        uiImageItem.gameObject.SetActive(true);
    } // function 'SetImage'
    
	public void SetTexture(string strPackage, string strTex)
	{
        // The material is created once per row and reused. SetTexture does not give back the
        // previous texture; ReleaseTexture does that.
        if (null == m_material)
        {
            m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
            this.uiTextureItem.material = m_material;
        } // if

        m_material.mainTexture = EVDAZOTextureMgr.Inst.Load(strPackage, strTex, TextureFormat.ARGB32);
        QUADELORWidget.ReSizeImage(this.uiTextureItem, new Vector2(48f, 48f), EVDAZOTextureMgr.isLowMode);
		
		this.uiTextureItem.gameObject.SetActive(true);
		this.uiImageItem.gameObject.SetActive(false);
    } // function 'SetTexture'
    
    public void ReleaseTexture()
    {
        // Reads the texture through the widget's material, which is m_material after SetTexture
        // has run.
        if (null != this.uiTextureItem.material.mainTexture)
        {
            EVDAZOTextureMgr.Inst.Remove(this.uiTextureItem.material.mainTexture as Texture2D);
            this.uiTextureItem.material.mainTexture = null;
        } // if
    } // function 'ReleaseTexture'
} // class 'PFDlgPopupGetItemItem'
