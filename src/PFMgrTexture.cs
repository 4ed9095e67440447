/*
 * Caches one material per string key for images, falling back to a default texture taken from a
 * loaded material or from Resources. SetImage creates or updates a key's material, while
 * ResetImage and DeleteAllImage destroy every texture except the default. Find returns two fixed
 * materials for keys "0" and "1000" and the cached material otherwise. The sorted reserve list
 * supports BinarySearch in PopReserve, and AddReserve makes sure the key has a material.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFMgrTexture
{
	public class S_Data
	{
		public	Texture2D	texture;
		public	Material	material;
	}

	/// <summary>
	/// Shared fallback texture; reset and delete never destroy it.
	/// </summary>
	private Texture2D				m_Texture;
	private Material				m_matDefault;
	private Material				m_matMail;
	private Material				m_matPay;
	private Dictionary<string,S_Data>	m_hashData		= new Dictionary<string, S_Data>();
	private List<string>			m_listReserve	= new List<string>();

	public Texture2D defaultTexture		{ get { return m_Texture; } }

	public void LoadMaterial(string strMaterial, string strMail, string strPay)
	{
		// The default material is loaded only once, but the mail and pay materials are reloaded on
		// every call.
		if(null == m_matDefault)
		{
			m_matDefault	= Resources.Load(strMaterial, typeof(Material)) as Material;
			if(null != m_matDefault)
			{
				m_Texture		= m_matDefault.mainTexture as Texture2D;
			}
		}
		m_matMail		= Resources.Load(strMail, typeof(Material)) as Material;
		m_matPay		= Resources.Load(strPay, typeof(Material)) as Material;
	}

	public void LoadTexture(string strImage)
	{
		// Has no effect if LoadMaterial already supplied a texture.
		if(null == m_Texture)
		{
			m_Texture	= Resources.Load(strImage, typeof(Texture2D)) as Texture2D;
		}
	}

	public Material AddReserve(string strIndex)
	{
		if(false == m_listReserve.Contains(strIndex))
		{
			m_listReserve.Add(strIndex);
			// Sorting after each insert keeps PopReserve's BinarySearch valid.
			m_listReserve.Sort();
		}
		return SetImage(strIndex, null);
	}

	public void PopReserve(string strIndex)
	{
		int nSel	= m_listReserve.BinarySearch(strIndex);
		if(0 <= nSel)
		{
			m_listReserve.RemoveAt(nSel);
		}
	}

	public Material SetImage(string strIndex, Texture2D texture)
	{
		S_Data	data	= null;
		if( null != texture )
		{
			texture.Compress(false);
		}

		// On an existing key, the previous texture reference is dropped without being destroyed.
		if(false == m_hashData.TryGetValue(strIndex, out data))
		{
			data				= new S_Data();

			data.texture		= texture;
			data.material		= new Material(Shader.Find("Unlit/Transparent Colored"));
			data.material.mainTexture	= null == texture ? m_Texture : texture;

			m_hashData.Add(strIndex, data);
		}
		else
		{
			data.texture		= texture;
			data.material.mainTexture	= null == texture ? m_Texture : texture;
		}

		return  data.material;
	}

	public void DeleteAllImage()
	{
		foreach(KeyValuePair<string, S_Data> item in m_hashData)
		{
			if(null != item.Value.texture && item.Value.texture != m_Texture)
			{
				GameObject.DestroyImmediate(item.Value.texture);
				item.Value.texture	= null;
			}
			if(null != item.Value.material)
			{
				GameObject.DestroyImmediate(item.Value.material);
				item.Value.material	= null;
			}
		}
		m_hashData.Clear();
	}

	public void ResetImage(string strIndex)
	{
		S_Data	data	= null;
		if(true == m_hashData.TryGetValue(strIndex, out data))
		{
			if(null != data.texture && data.texture != m_Texture)
			{
				GameObject.DestroyImmediate(data.texture);
				data.texture	= null;
			}

			// Keeps the material and points it back at the default texture.
			data.material.mainTexture	= m_Texture;
		}
	}

	public Material Find(string strIndex)
	{
		if("0" == strIndex)
		{
			return m_matMail;
		}
		if("1000" == strIndex)
		{
			return m_matPay;
		}

		S_Data	data	= null;
		if(true == m_hashData.TryGetValue(strIndex, out data))
		{
			return data.material;
		}
		return null;
	}
}
