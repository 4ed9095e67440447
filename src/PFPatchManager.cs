/*
 * Brings local asset packages up to date before play. It fetches a patch list and queues each
 * listed package that fails to load locally at its required version, downloads the queue one file
 * at a time, then rebuilds each base package from its merge packages into a new package file.
 * Start launches OnPatchList, and Update acts as a scheduler that starts one LoadAsset or
 * MergeAsset coroutine at a time, gated by m_IsCoroutine, which each coroutine clears as its last
 * step. Downloads run in queue order, then merges run one package per pass, and the object
 * destroys itself once both queues are empty. A failure sets m_strError and m_IsError, after which
 * Update only shows the error popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PFPatchManager : MonoBehaviour
{
    /// <summary>
    /// One pending merge for a base package, keyed in m_hashMerge by the base file name. It holds
    /// the highest version any of its merge entries requires and the merge package file names, in
    /// the patch list's ascending version order.
    /// </summary>
    public class S_Merge
    {
        public int nVersion;
        public List<string> listMerge = new List<string>();
    }
    /// <summary>
    /// One entry of the package being rebuilt: the package that currently supplies its bytes, the
    /// entry's full name, its size, and its byte offset in the rebuilt file, which _MergeFileOffset
    /// fills in.
    /// </summary>
    public class S_MergeFile
    {
        public EVDAZOPackage package;
        public string strFile;
        public int nSize;
        public int nNewOffset;
    }

    public const string PLAYER_PREFS = "INIT_PLAY";


    #region Member Variable
    private PFXmlPatchList m_xmlPatch;
    /// <summary>
    /// Download queue. A divided file appears once per part, in part order, so the parts of one
    /// file are appended in sequence.
    /// </summary>
    List<PFXmlPatchList.S_File> m_listDownload = new List<PFXmlPatchList.S_File>();
    /// <summary>
    /// Index of the next queue item to start. It is incremented right after a download starts, so
    /// the progress label also uses it as the count of started downloads.
    /// </summary>
    int m_nSel;
    /// <summary>
    /// Base packages still to be merged. MergeAsset removes its key when done, which lets Update
    /// move on to the next one.
    /// </summary>
    Dictionary<string, S_Merge> m_hashMerge = new Dictionary<string, S_Merge>();
    /// <summary>
    /// Entries of the package currently being merged, keyed by entry name without its last
    /// extension. The map is cleared at the end of each merge.
    /// </summary>
    Dictionary<string, S_MergeFile> m_hashMergeFiles = new Dictionary<string, S_MergeFile>();
    EVDAZOVersion m_version = new EVDAZOVersion();
    string m_strError;
    /// <summary>
    /// True while a coroutine owns the patch flow. Update starts nothing new until the running
    /// coroutine resets it.
    /// </summary>
    bool m_IsCoroutine;
    bool m_IsError = false;
    /// <summary>
    /// Read from the device in Start. OnPatchList sets it back to true after showing the Wi-Fi
    /// prompt, so Update then waits only for that popup to be hidden.
    /// </summary>
    bool m_IsWifi = true;
    /// <summary>
    /// When false, a file that has parts is still downloaded as one whole file.
    /// </summary>
    public static bool isDivide = true;
    #endregion

    private void Start()
    {
        PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

        PFUIDataMgr.dlgPatchLoading.uiLabelFiles.text = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UPDATE_CHECK");
        PFUIDataMgr.dlgPatchLoading.goFileSize.SetActive(false);
        PFUIDataMgr.dlgPatchLoading.uiShow.show = true;

        m_IsCoroutine = true;
        // The coroutine runs up to its first yield before the next lines execute. So m_IsWifi is
        // read from the device before OnPatchList checks it, which happens only after the request
        // completes on a later frame.
        StartCoroutine("OnPatchList");

        // The web manager is enabled and a patch check with the device ID is sent only while the
        // INIT_PLAY preference is unset or zero.
        if (PlayerPrefs.GetInt(PLAYER_PREFS, 0) == 0)
        {
            PFWebMgr.Inst.enabled = true;
            PFWebSendAuth.CheckPatch(SIXPluginA.GetDeviceID());
        }

        m_IsWifi = SIXPluginA.IsWifiAvailable();
    }
    private void Update()
    {
        // Nothing here clears the error state, so the popup is set up again on every frame from
        // then on.
        if (m_IsError)
        {
            PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
            PFUIDataMgr.dlgPopupOK.text = m_strError;
            PFUIDataMgr.dlgPopupOK.uiShow.show = true;
        }
        else if (!m_IsCoroutine)
        {
            // All downloads have been started, and the last one has finished because m_IsCoroutine
            // is false.
            if (m_nSel >= m_listDownload.Count)
            {
                if (m_hashMerge.Count > 0)
                {
                    m_IsCoroutine = true;
                    // Only the first entry is merged per pass. MergeAsset removes it and a later
                    // frame picks the next one, so merges never overlap.
                    foreach (var it in m_hashMerge)
                    {
                        StartCoroutine(MergeAsset(it.Key, it.Value));
                        break;
                    }
                }
                else
                    Destroy(gameObject);
            }
            else
            {
                // Downloads wait while the Wi-Fi prompt opened by OnPatchList is still visible.
                if (m_IsWifi == true && (PFUIDataMgr.dlgPopupCheckWifi.uiShow.show == false))
                {
                    m_IsCoroutine = true;
                    StartCoroutine(LoadAsset(m_listDownload[m_nSel].strURL,
                            m_listDownload[m_nSel].nSelDivide,
                            m_listDownload[m_nSel].nDivideSize,
                            m_listDownload[m_nSel].nFileSize));
                    m_nSel++;
                }
            }
        }
    }
    private void OnDestroy()
    {
        if (m_listDownload != null)
        {
            m_listDownload.Clear();
            m_listDownload = null;
        }
        if (m_hashMerge != null)
        {
            m_hashMerge.Clear();
            m_hashMerge = null;
        }
        m_version = null;
        m_xmlPatch = null;
    }

    #region Coroutine
    public IEnumerator OnPatchList()
    {
        // The two requests run in sequence. The event list is fetched even when the patch list
        // failed, and m_IsCoroutine is cleared only after both, so no download starts before the
        // queue is complete.
        using (WWW www = new WWW(PFMgr.Inst.m_Account.strPatchURL))
        {
            yield return www;

            if (false == string.IsNullOrEmpty(www.error))
            {
                m_strError = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UPDATE_CONNECT_FAILED");
                m_IsError = true;
            }
            else
            {
                m_xmlPatch = new PFXmlPatchList();
                if (m_xmlPatch.LoadString(www.text, "PatchList/File"))
                {
                    foreach (PFXmlPatchList.S_File it in m_xmlPatch.listFiles)
                    {
                        string[] strItems = it.strURL.Split('/');
                        string strFile = strItems[strItems.Length - 1];
                        EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find(strFile);
                        // A package is queued when it cannot be loaded from local storage at the
                        // version the patch list asks for.
                        if (false == package.Load(EVDAZOPackage.pathForDocumentsFile(strFile), it.nVersion))
                        {
                            if (isDivide && it.nDivideSize > 0)
                            {
                                // Parts are 2 MiB each. For a 5,242,880-byte file with three
                                // parts, nLoop is 2, so parts 1 and 2 get 2,097,152 bytes and part
                                // 3 gets the remainder, 1,048,576. These sizes are used only for
                                // the progress display.
                                int nLoop = it.nFileSize / (1024 * 1024 * 2);
                                for (int i = 0; i < it.nDivideSize; ++i)
                                {
                                    // S_File is a struct, so this is a copy, and the original list
                                    // entry keeps its URL.
                                    PFXmlPatchList.S_File stData = it;
                                    stData.nSelDivide = i + 1;
                                    stData.nFileSize = (i < nLoop) ? (1024 * 1024 * 2) : (it.nFileSize % (1024 * 1024 * 2));

                                    // The part number is inserted before the last extension, so a
                                    // URL ending in Data.pak becomes Data.1.pak, Data.2.pak and so
                                    // on. Earlier dots, such as those in a host name, are rejoined
                                    // unchanged.
                                    string[] strURL = stData.strURL.Split('.');
                                    stData.strURL = string.Empty;
                                    for (int j = 0; j < strURL.Length - 1; ++j)
                                    {
                                        if (j >= 1)
                                            stData.strURL += '.';

                                        stData.strURL += strURL[j];
                                    }
                                    stData.strURL = stData.strURL + '.' + stData.nSelDivide.ToString() + '.' + strURL[strURL.Length - 1];
                                    m_listDownload.Add(stData);
                                }
                            }else
                            {
                                m_listDownload.Add(it);
                            }
                        }
                    }

                    // This file holds the locally recorded version of each merged base package.
                    // MergeAsset updates it and saves it after each merge.
                    m_version.Load(EVDAZOPackage.pathForDocumentsFile("version.tt.bytes"));
                    foreach (PFXmlPatchList.S_FileMerge itMerge in m_xmlPatch.listMerge)
                    {
                        string[] strItems = itMerge.strURL.Split('/');
                        string strMFile = strItems[strItems.Length - 1];
                        EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find(strMFile);
                        int nVersion = m_version.GetVersion(itMerge.strFile);
                        bool IsCheckTime = m_version.IsFileWriteTime(itMerge.strFile);

                        // The merge package is downloaded when it does not load locally and the
                        // stored base version is below the entry's version, or whenever the
                        // write-time check returns false, whatever the versions are.
                        if ((package.Load(EVDAZOPackage.pathForDocumentsFile(strMFile), package.version) == false && nVersion < itMerge.nVersion) || IsCheckTime == false)
                        {
                            PFXmlPatchList.S_File stData;
                            stData.nDivideSize = 0;
                            stData.nFileSize = itMerge.nFileSize;
                            stData.nSelDivide = 0;
                            stData.nVersion = itMerge.nVersion;
                            stData.strURL = itMerge.strURL;

                            m_listDownload.Add(stData);
                        }
                        // The merge is registered even when the merge package is already present
                        // locally, as long as the stored version is behind or the write-time check
                        // fails. Several entries for one base file collect into one S_Merge, which
                        // keeps the highest version.
                        if (nVersion < itMerge.nVersion || IsCheckTime == false)
                        {
                            S_Merge stMerge;
                            if (false == m_hashMerge.TryGetValue(itMerge.strFile, out stMerge))
                            {
                                stMerge = new S_Merge();
                                m_hashMerge.Add(itMerge.strFile, stMerge);
                            }
                            stMerge.nVersion = Mathf.Max(stMerge.nVersion, itMerge.nVersion);
                            stMerge.listMerge.Add(strMFile);
                        }
                    }

                    // When downloads are pending without Wi-Fi, a confirmation popup is shown.
                    // m_IsWifi is reset so Update proceeds as soon as the popup is hidden.
                    if (m_listDownload.Count > 0)
                    {
                        if (m_IsWifi == false)
                        {
                            PFUIDataMgr.dlgPopupCheckWifi.uiShow.show = true;
                            m_IsWifi = true;
                            PFUIDataMgr.dlgWaitState.gameObject.SetActive(false);
                        }
                        _UpdateDownloadProgress(0.0f, 0);
                    }
                }
            }
            www.Dispose();
        }

        using (WWW www = new WWW(PFMgr.Inst.m_Account.strEventURL))
        {
            yield return www;

            if (false == string.IsNullOrEmpty(www.error))
            {
                m_strError = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UPDATE_CONNECT_FAILED");
                m_IsError = true;
            }
            else {
                // The old event data is discarded before the new list is parsed into it.
                PFMgr.Inst.m_Event.xmlEvent.Destroy();
                PFMgr.Inst.m_Event.xmlEvent.LoadString(www.text, "EventList/Event");
            }
        }

        m_IsCoroutine = false;
    }

    public IEnumerator LoadAsset(string strURL, int nSelDivide, int nDivideSize, int nFileSize)
    {
        using (WWW www = new WWW(strURL))
        {
            // Polls every frame to update the progress bar. The loop also stops on an error, which
            // is reported below.
            while (false == www.isDone && string.IsNullOrEmpty(www.error))
            {
                _UpdateDownloadProgress(www.progress, nFileSize);

                yield return null;
            }

            if (false == string.IsNullOrEmpty(www.error))
            {
                m_strError = PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UPDATE_CONNECT_FAILED");
                m_IsError = true;
            }
            else
            {
                _UpdateDownloadProgress(1.0f, nFileSize);
                yield return null;

                // Waits one frame per check until free storage covers the downloaded size.
                // Meanwhile a shortage raises the error popup through m_IsError.
                while (_IsAvailableInternalMemorySize(www.bytes.Length) == false)
                    yield return null;

                PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);
                string[] strItems = strURL.Split('/');
                string strFile = strItems[strItems.Length - 1];
                SIXFile file = new SIXFile();
                if (nSelDivide > 0)
                {
                    // Removes the part number that the queue inserted. Data.1.pak splits into
                    // Data, 1 and pak; index 1 is skipped and the rest rejoin as Data.pak, the
                    // name all parts are appended to.
                    string[] strDivide = strFile.Split('.');
                    strFile = string.Empty;
                    for(int i = 0; i < strDivide.Length; ++i)
                    {        
                        if(i != (strDivide.Length - 1) - 1)
                        {
                            if (i >= 1)
                                strFile += '.';

                            strFile += strDivide[i];          
                        }
                    }

                    // 문제점
                    // 이전 패치 데이터가 처리가 안되어 있을 경우 다시 패치가 시작되면
                    // 분할 데이터도 새로 처리가 되도록 저장 내용을 초기화

                    string strPath = EVDAZOPackage.pathForDocumentsFile(strFile);
                    // A failed delete is only logged, and the download continues.
                    if(nSelDivide == 1) {
                        try {
                            if (File.Exists(strPath))
                                File.Delete(strPath);
                        }
                        catch(System.Exception e) {
                            Debug.Log("PFPatchManager delete file : " + (e != null ? e.ToString() : "error"));
                        }
                    }
                    file.SaveAppend(strPath, System.Text.Encoding.Default);
                    file.GetWrite().Write(www.bytes);
                    file.EndSave(); file = null;

                    // 파일 저장이 끝나고 압축 파일으로 다시 읽어들인다.
                    if (nSelDivide == nDivideSize)
                    {
                        EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find(strFile);
                        package.Load(EVDAZOPackage.pathForDocumentsFile(strFile));
                    }
                }
                else
                { 
                    file.Save(EVDAZOPackage.pathForDocumentsFile(strFile), System.Text.Encoding.Default);
                    file.GetWrite().Write(www.bytes);
                    file.EndSave(); file = null;

                    EVDAZOPackage package = EVDAZOPackageMgr.Inst.Find(strFile);
                    package.Load(EVDAZOPackage.pathForDocumentsFile(strFile));
                    // InitLoadUpdate is called only for the package named Data. The divided path
                    // above makes no such call.
                    if (package.name.CompareTo("Data") == 0)
                        PFXmlMgr.Inst.InitLoadUpdate();
                }
            }
        }

        yield return null;

        // Cleared even after a failed download. Update then only shows the error, because
        // m_IsError is set.
        m_IsCoroutine = false;
    }

    public IEnumerator MergeAsset(string strPackage, S_Merge stMerge)
    {
        _UpdateMergeProgress(0.09f);
        EVDAZOPackage packageOld = EVDAZOPackageMgr.Inst.Find(strPackage);
        // Every entry of the base package is registered first. Each merge package then, in list
        // order, replaces entries with the same key or adds new ones, so the last package in
        // listMerge supplies a shared entry.
        foreach (string itFile in packageOld.files)
        {
            _GetMergeFile(packageOld, itFile);
        }
        foreach (string it in stMerge.listMerge)
        {
            EVDAZOPackage packageNew = EVDAZOPackageMgr.Inst.Find(it);
            foreach (string itFile in packageNew.files)
            {
                _GetMergeFile(packageNew, itFile);
            }
        }

        yield return null;
        _UpdateMergeProgress(0.1f);
        // Sizes and offsets are fixed here, and entries with no size are dropped before anything
        // is written.
        int nNewTotalSize = _MergeFileOffset();

        while(_IsAvailableInternalMemorySize(nNewTotalSize) == false)
            yield return null;

        PFUIDataMgr.dlgWaitState.gameObject.SetActive(true);

        int nCount = 0;
        float fRange = 0.0f;
        int nStep = 0;

        _UpdateMergeProgress(0.1f);
        SIXFile file = new SIXFile();

        // The header keeps the old package's version and encryption values; the new version goes
        // only to version.tt.bytes. The count must match the number of table rows written below.
        EVDAZOPackage.S_Header stHeader;
        stHeader.nVersion = packageOld.version;
        stHeader.nEncryption = packageOld.encryption;
        stHeader.nCount = m_hashMergeFiles.Count;
        // Output goes to a .tmp file, so the old package stays intact until the new one is
        // complete.
        string strTempFile = EVDAZOPackage.pathForDocumentsFile(strPackage + ".tmp");
        file.Save(strTempFile, System.Text.Encoding.Default);
        file.GetWrite().Write(stHeader.nVersion);
        file.GetWrite().Write(stHeader.nEncryption);
        file.GetWrite().Write(stHeader.nCount);

        yield return null;
        nCount = 0;
        fRange = 0.3f;
        // Progress yields about every 1.5% of the range. With 1,000 entries and range 0.3, nStep
        // is ceil(4.5) = 5. With at least one entry nStep is at least 1, and with none the loop
        // never runs.
        nStep = Mathf.CeilToInt((m_hashMergeFiles.Count) * 0.015f * fRange);
        foreach (var it in m_hashMergeFiles)
        {
            // Each table row is this 256-byte name buffer followed by the offset and the size: the
            // 264 bytes _MergeFileOffset reserves per entry.
            byte[] szFile = new byte[256];
            byte[] szSrc = Encoding.UTF8.GetBytes(it.Value.strFile);
            // The buffer starts zeroed, so shorter names are zero-padded. A name longer than 256
            // UTF-8 bytes makes BlockCopy throw.
            System.Buffer.BlockCopy(szSrc, 0, szFile, 0, szSrc.Length);
            // Every byte, padding included, is XORed with the constant 155.
            for (int i = 0; i < szFile.Length; ++i)
            {
                szFile[i] = (byte)(szFile[i] ^ 155);
            }

            file.GetWrite().Write(szFile);
            file.GetWrite().Write(it.Value.nNewOffset);
            file.GetWrite().Write(it.Value.nSize);
            szFile = null;
            if ((++nCount % nStep) == 0)
            {
                _UpdateMergeProgress(0.1f + ((float)nCount / m_hashMergeFiles.Count) * fRange);
                yield return null;
            }
        }

        nCount = 0;
        fRange = 0.55f;
        nStep = Mathf.CeilToInt((m_hashMergeFiles.Count) * 0.015f * fRange);
        // This loop walks the same dictionary, unchanged since _MergeFileOffset, in the same order
        // as the table. Each entry's data therefore lands at the offset written for it, provided
        // FindSrc returns nSize bytes.
        foreach (var it in m_hashMergeFiles)
        {
            file.GetWrite().Write(it.Value.package.FindSrc(it.Key));
            if ((++nCount % nStep) == 0)
            {
                // The data phase covers progress 0.4 to 0.95.
                _UpdateMergeProgress(0.4f + ((float)nCount / m_hashMergeFiles.Count) * fRange);
                yield return null;
            }
        }

        m_hashMergeFiles.Clear();
        file.EndSave(); file = null;

        // 파일 저장이 다 되었으면 이전 파일 삭제
        if(File.Exists(packageOld.file))
            File.Delete(packageOld.file);

        // 변경으로 적용된 패키지 파일 삭제
        foreach (string it in stMerge.listMerge)
        {
            string strMergePackage = EVDAZOPackage.pathForDocumentsFile(it);
            if(File.Exists(strMergePackage))
                File.Delete(strMergePackage);
        }

        // 임시 파일을 정식 이름으로 변경
        File.Move(strTempFile, packageOld.file);
        // The version is recorded under the package name plus .tt.bytes and saved at once, so the
        // next OnPatchList reads the merged version.
        m_version.SetVersion(packageOld.name + ".tt.bytes", stMerge.nVersion);
        m_version.Save(EVDAZOPackage.pathForDocumentsFile("version.tt.bytes"));

        // 다시 로드
        m_hashMerge.Remove(strPackage);
        packageOld.Reload();
        if (packageOld.name.CompareTo("Data") == 0)
            PFXmlMgr.Inst.InitLoadUpdate();

        _UpdateMergeProgress(1.0f);

        yield return null;

        // On its next frame Update sees that the key was removed, and either starts the next merge
        // or destroys the patcher.
        m_IsCoroutine = false;
    }
    #endregion

    #region Support Function
    /// <summary>
    /// Registers one package entry in m_hashMergeFiles. The key drops only the last extension, so
    /// icon.big.png becomes icon.big, and a name with no dot gives an empty key. The first package
    /// to add a key fixes strFile; later calls only switch the supplying package and size, which
    /// lets a merge package override the base entry. The size is looked up by the key, not by the
    /// full name.
    /// </summary>
    private void _GetMergeFile(EVDAZOPackage package, string strFile)
    {
        string[] strItem = strFile.Split('.');
        string strData = string.Empty;
        for (int i = 0; i < strItem.Length - 1; ++i)
        {
            if(i >= 1)
                strData += '.';

            strData += strItem[i];
        }
        
        S_MergeFile value = null;
        if (false == m_hashMergeFiles.TryGetValue(strData, out value))
        {
            value = new S_MergeFile();
            m_hashMergeFiles.Add(strData, value);
            value.strFile = strFile;
        }
        
        value.package = package;
        value.nSize = package.GetSize(strData);
    }
    /// <summary>
    /// Lays out the rebuilt file and returns its total size. The three 4-byte header values take 12
    /// bytes, then 264 bytes per table row, then the data in dictionary order. For example, two
    /// entries of 100 and 50 bytes give a table ending at 12 + 528 = 540, offsets 540 and 640, and
    /// a return value of 690.
    /// </summary>
    private int _MergeFileOffset()
    {
        List<string> listRemove = new List<string>();
        int offset = 0;
        offset += 4;
        offset += 4;
        offset += 4;
        foreach (var it in m_hashMergeFiles)
        {
            // Entries with a size of zero or less get neither a table row nor data. They are
            // removed after the loop, because a dictionary cannot change while it is enumerated.
            if (it.Value.nSize <= 0)
            {
                listRemove.Add(it.Key);
            }
        }
        if (listRemove.Count > 0)
        {
            foreach (string it in listRemove)
            {
                m_hashMergeFiles.Remove(it);
            }
            listRemove.Clear();
        }
        listRemove = null;

        offset += 264 * m_hashMergeFiles.Count;

        foreach (var it in m_hashMergeFiles)
        {
            it.Value.nNewOffset = offset;
            offset += it.Value.nSize;
        }

        return offset;
    }

    /// <summary>
    /// The size labels use 1,024,000 bytes per MB, so 2,097,152 bytes shows as 2.0MB. A total of
    /// zero, as when the queue is first shown, leaves the size labels untouched.
    /// </summary>
    private void _UpdateDownloadProgress(float fProgress, int nTotalSize)
    {
        PFUIDataMgr.dlgPatchLoading.uiProgressBar.pos = fProgress;
        PFUIDataMgr.dlgPatchLoading.uiLabelFiles.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_UPDATE_DOWNLOAD"), m_nSel, m_listDownload.Count, (int)(fProgress * 100.0f));

        if (nTotalSize != 0)
        {
            PFUIDataMgr.dlgPatchLoading.uiLabelSizeNow.text = (((float)nTotalSize * fProgress) / 1024000.0f).ToString("#0.0") + "MB";
            PFUIDataMgr.dlgPatchLoading.uiLabelSizeTotal.text = ((float)nTotalSize / 1024000.0f).ToString("#0.0") + "MB";
        }
    }
    /// <summary>
    /// Also hides the file-size group while packaging.
    /// </summary>
    private void _UpdateMergeProgress(float fProgress)
    {
        PFUIDataMgr.dlgPatchLoading.uiProgressBar.pos = fProgress;
        PFUIDataMgr.dlgPatchLoading.uiLabelFiles.text = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_DATA_PACKAGING"), (int)(fProgress * 100.0f));
        if (PFUIDataMgr.dlgPatchLoading.goFileSize.activeSelf)
            PFUIDataMgr.dlgPatchLoading.goFileSize.SetActive(false);
    }

    /// <summary>
    /// Returns false when the required length exceeds free storage, after setting the error text
    /// with the shortfall in MB. Because it returns !m_IsError, it keeps returning false once any
    /// error has been set, so the waiting loops in LoadAsset and MergeAsset keep yielding while
    /// Update shows the popup.
    /// </summary>
    private bool _IsAvailableInternalMemorySize(int nLength)
    {
        long nSize = SIXPluginA.GetAvailableInternalMemorySize();
        if(nLength > nSize)
        {
            float fSize = (float)(nLength - nSize) / 1024000.0f;
            m_strError = string.Format(PFXmlMgr.Inst.m_xmlText.GetText("TEXT_NOT_SPACE"), fSize);
            m_IsError = true;

            Debug.Log(string.Format("nLength={0} > nSize={1}", nLength, nSize));
        }

        return !(m_IsError);
    }
    #endregion
}
