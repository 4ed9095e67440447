/*
 * Parses the patch list XML. The stream parser calls OnCallback for each matched element, and
 * OnCallback sorts each entry into either plain files or merge packages. PFPatchManager reads both
 * lists after LoadString.
 */
using System.Collections.Generic;

public class PFXmlPatchList : SIXXmlStreamParser
{
    public struct S_File
    {
        public int nVersion;
        public string strURL;
        public int nDivideSize;
        public int nSelDivide;
        public int nFileSize;
    }
    public struct S_FileMerge
    {
        public int nVersion;
        public string strURL;
        public string strFile;
        public int nFileSize;
    }

    private List<S_File> m_listFiles;
    private List<S_FileMerge> m_listMerge;

    public PFXmlPatchList()
    {
        m_listFiles = new List<S_File>();
        m_listMerge = new List<S_FileMerge>();

        SetCallback(OnCallback);
    }

    public List<S_File> listFiles { get { return m_listFiles; } }
    public List<S_FileMerge> listMerge { get { return m_listMerge; } }

    ~PFXmlPatchList()
    {
        m_listFiles.Clear();
    }

    /// <summary>
    /// Orders merge entries by ascending version. Equal versions compare as equal, and List.Sort
    /// does not keep their original order.
    /// </summary>
    public class CompFileMerge : IComparer<S_FileMerge>
    {
        public int Compare(S_FileMerge lhs, S_FileMerge rhs)
        {
            if (lhs.nVersion > rhs.nVersion)
                return 1;
            else if (lhs.nVersion < rhs.nVersion)
                return -1;

            return 0;
        }
    }

    #region SIXXmlStreamParser CallBack
    public void OnCallback(SIXXmlStreamParser xml)
    {
        // Merge entries also name the base file they update. The list is re-sorted after every
        // add, so it stays in ascending version order.
        if (GetItem_AInt("merge") == 1)
        {
            S_FileMerge data;
            {
                data.strFile     = GetItem_AStr("file");
                data.nVersion    = GetItem_Int("Version");
                data.strURL      = GetItem_Str("URL");
                data.nFileSize   = GetItem_Int("FileSize");
            }
            m_listMerge.Add(data);
            m_listMerge.Sort(new CompFileMerge());
        }
        else
        {
            S_File data;
            {
                // nSelDivide starts at 0, meaning a whole file. PFPatchManager assigns part
                // numbers from 1 when it splits the entry.
                data.nDivideSize = GetItem_AInt("dividesize");
                data.nVersion    = GetItem_Int("Version");
                data.strURL      = GetItem_Str("URL");
                data.nFileSize   = GetItem_Int("FileSize");
                data.nSelDivide = 0;
            }
            m_listFiles.Add(data);
        }
    }
    #endregion
}
