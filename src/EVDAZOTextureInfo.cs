/*
 * Keeps padding rectangles and optional collision byte maps for sprites, keyed by sprite name, and
 * moves them to and from a binary bytes file. Save writes a record count, then for each sprite its
 * name, four padding floats, two map-size floats, a byte length and the bytes. Load(byte[]) reads
 * the fields back in that same order, so the two must always change together. The string overload
 * of Load fetches the bytes from a named package or from Resources and passes them to
 * Load(byte[]). Add inserts or overwrites entries, and Find looks them up by name.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// bytes 파일로 저장될 텍스쳐 스프라이트 정보입니다.
/// </summary>
public class EVDAZOTextureInfo
{
	/// <summary>
	/// Record for one sprite; szCollMap may be null, and ptCollMapSize holds the map's dimensions
	/// as floats.
	/// </summary>
	public class S_Sprite
	{
		public string strName;
		public Rect rcPadding;
		public byte[] szCollMap;
		public Vector2 ptCollMapSize;

        public S_Sprite() {}
        /// <summary>
        /// Starts with a zero padding rectangle, no collision map and a zero map size.
        /// </summary>
        public S_Sprite(string str)
        {
            strName = str;
            rcPadding = new Rect();
            szCollMap = null;
            ptCollMapSize = Vector2.zero;
        }
	}

	public class CompSprite : IComparer<EVDAZOTextureInfo.S_Sprite>
	{
		public CompSprite() { }

		/// <summary>
		/// Orders sprites by name with string.Compare, which is culture-sensitive rather than
		/// ordinal.
		/// </summary>
		public int Compare(EVDAZOTextureInfo.S_Sprite lhs, EVDAZOTextureInfo.S_Sprite rhs)
		{
			return string.Compare (lhs.strName, rhs.strName);
		}
	}
	/// <summary>
	/// Keyed by strName; both Add and Load keep the key equal to the record's strName.
	/// </summary>
	Dictionary<string, S_Sprite> m_hashInfo = new Dictionary<string, S_Sprite>();

	public int size								{ get { return m_hashInfo.Count; } }	//! 스프라이트 갯수를 반환.

	//! 파괴.
	public void Destroy()
	{
		m_hashInfo.Clear();
	}

	//! 저장.
	/*! 스프라이트 데이터를 bytes 파일로 저장. */
	public void Save(string strPathName, string strFileName)
	{
		SIXFile file = new SIXFile();
		// The output always goes to TextureInfo.bytes under the project's Resources/Texture
		// folder.
		file.BeginSave(Application.dataPath + "/Resources/Texture", "TextureInfo.bytes", Encoding.ASCII);

		// The count comes first so the reader knows how many records follow.
		file.GetWrite().Write(m_hashInfo.Count);

		foreach (KeyValuePair<string, S_Sprite> pair in m_hashInfo)
        {
			file.GetWrite().Write(pair.Value.strName);
			file.GetWrite().Write(pair.Value.rcPadding.x);
			file.GetWrite().Write(pair.Value.rcPadding.y);
			file.GetWrite().Write(pair.Value.rcPadding.width);
			file.GetWrite().Write(pair.Value.rcPadding.height);
			file.GetWrite().Write(pair.Value.ptCollMapSize.x);
			file.GetWrite().Write(pair.Value.ptCollMapSize.y);

			// A null map and an empty map are both written as length 0 with no bytes, so both read
			// back as a null szCollMap.
			file.GetWrite().Write(pair.Value.szCollMap == null ? 0 : pair.Value.szCollMap.Length);
			if(pair.Value.szCollMap != null && 0 < pair.Value.szCollMap.Length)
			{
				file.GetWrite().Write(pair.Value.szCollMap);
			}
		}

		file.EndSave();
	}
	//! 로드.
	/*! 스프라이트 데이터를 bytes 파일로 부터 로드. */
	public void Load(byte[] szData)
	{
		// Cleared first, so a null input leaves the set empty rather than keeping old entries.
		m_hashInfo.Clear ();
		
		if(szData != null)
		{
			MemoryStream stream = new MemoryStream(szData);
			BinaryReader reader = new BinaryReader(stream);
			
			int nLength = 0;
			int nCount = reader.ReadInt32();
			
			// Counts of 1000000 or more load nothing; a negative count also loads nothing because
			// the loop does not run.
			if(nCount < 1000000 )
            {
                for (int i = 0; i < nCount; i++)
                {
                    S_Sprite sprite = new S_Sprite();
                    sprite.strName = reader.ReadString();

                    sprite.rcPadding.x = reader.ReadSingle();
                    sprite.rcPadding.y = reader.ReadSingle();
                    sprite.rcPadding.width = reader.ReadSingle();
                    sprite.rcPadding.height = reader.ReadSingle();
                    sprite.ptCollMapSize.x = reader.ReadSingle();
                    sprite.ptCollMapSize.y = reader.ReadSingle();

                    nLength = reader.ReadInt32();
                    if (0 < nLength)
                    {
                        // ReadBytes returns a new array, so the result does not depend on szData
                        // afterwards.
                        sprite.szCollMap = reader.ReadBytes(nLength);
                    }

                    // The indexer is used, so a name that appears twice keeps its last record.
                    m_hashInfo[sprite.strName] = sprite;
                }
            }

			stream = null;
			reader = null;
		}
	}
	public void Load(string strPackage, string strPathName, string strFileName)
	{
		if( strPackage != null && strPackage.Length > 0 )
        {
            // Package data is looked up by the joined path "strPathName/strFileName".
            byte[] szData = EVDAZOPackageMgr.Inst.Find(strPackage).Find(strPathName + "/" + strFileName);
			Load(szData);
			szData = null;
		}
        else
        {
			TextAsset textAsset = Resources.Load(strPathName + "/" + strFileName, typeof(TextAsset)) as TextAsset;
			if (textAsset != null)
            {
				Load(textAsset.bytes);
				// The asset can be unloaded here because Load has already copied everything it
				// needs from the bytes.
				Resources.UnloadAsset(textAsset);
				textAsset = null;
			}
		}
	}

	//! 스프라이트 데이터 저장.
	public void Add(string strName, Rect rcPadding, byte[] szCollMap, Vector2 ptCollMapSize)
	{
		S_Sprite sprite = null;
		// An existing entry is reused and updated in place instead of being added again.
		if( !m_hashInfo.TryGetValue( strName, out sprite ) )
        {
			sprite = new S_Sprite();
			m_hashInfo.Add(strName, sprite);
		}

		sprite.strName = strName;
		sprite.rcPadding = rcPadding;
		// The caller's array is stored as given, so later changes to it show up in this entry.
		sprite.szCollMap = szCollMap;
		sprite.ptCollMapSize = ptCollMapSize;
	}
	//! 데이터 찾기(스프라이트 파일명으로 검색)
	/*! 해당 스프라이트 파일명을 입력하면 이에 해당하는 스프라이트 객체를 out. */
	public bool Find(string strName, out EVDAZOTextureInfo.S_Sprite sprite)
	{
		// Returns false and sets sprite to null when the name is not present.
		return m_hashInfo.TryGetValue(strName, out sprite);
	}
}
