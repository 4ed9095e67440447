using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EVDAZOLayerRenderer : MonoBehaviour
{
    public enum E_TYPE
    {
        Normal      = 0,
        GrayScale,

        Total,
    }
    private enum E_WIDGET_TYPE
    {
        Default,
        Layer,
        Addtive,
        ColorOnly,

        Total,
    }
    
    private const int MAX_INDEX_CACHE                       = 10;
    
    public class CompIndex : IComparer<EVDAZOLayerRenderer>
    {
        public int Compare(EVDAZOLayerRenderer lhs, EVDAZOLayerRenderer rhs)
        {
            if (lhs.index > rhs.index) {
                return 1;
            }
            else if (lhs.index < rhs.index) {
                return -1;
            }

            return 0;
        }
    }

    private E_TYPE                          m_eType         = E_TYPE.Normal;
    private Transform                       m_tmCach        = null;
    private Material                        m_material      = null;
    private Mesh                            m_mesh          = null;
    private MeshFilter                      m_meshFilter    = null;
    private MeshRenderer                    m_meshRender    = null;

    private int                             m_nIndex        = 0;
    private float                           m_fRate         = 1.0f;
    
    private bool                            m_IsRest        = true;
    private bool                            m_IsActive      = true;

    private Material                        m_matInst       = null;
    private int[]                           m_nIndices      = null;
    private static List<int[]>              m_listIndexCache= new List<int[]>(MAX_INDEX_CACHE);
    
    public static CompIndex compIndex = new CompIndex ();

    public E_TYPE type
    {
        get { return m_eType; }
        set
        {
            if (m_eType != value) {
                m_eType = value;

                m_IsRest = true;
            }
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach) {
                m_tmCach = transform;
            }
            return m_tmCach;
        }
    }

    public Material material
    {
        get { return null != m_matInst ? m_matInst : m_material; }
        set
        {
            if (m_material != value) {
                if (null != m_matInst) {
                    m_IsRest = true;
                }
                
                m_material = value;
            }
        }
    }

    public float rate
    {
        get { return m_fRate; }
        set { m_fRate = value; }
    }

    private Material customMaterial
    {
        get
        {
            if (null == m_matInst) {
                m_matInst = new Material (m_material);

                m_meshRender.sharedMaterials = new Material[] { m_matInst };
            }

            return m_matInst;
        }
    }

    public int index
    {
        get { return m_nIndex; }
        set { m_nIndex = value; }
    }

    public int triangles
    {
        get { return m_mesh.vertexCount >> 1; }
    }

    public bool isActive
    {
        get { return m_IsActive; }
        set 
        { 
            m_IsActive = value;
            if (null != m_meshRender) {
                m_meshRender.enabled = m_IsActive;
            }
        }
    }

    void OnDestroy()
    {
        if (null != m_mesh) {
            m_mesh.Clear();
            Object.DestroyImmediate(m_mesh);
            m_mesh = null;
        }

        if (null != m_matInst) {
            Object.DestroyImmediate(m_matInst);
            m_matInst = null;
        }
    }

    void OnWillRenderObject()
    {
#if !UNITY_IPHONE
        if (m_IsRest && null != m_material && null != m_material.shader) {
            bool b = (E_TYPE.Normal != m_eType);
            if (b) {
                string strShader = string.Empty;
                Shader objShader = null;
                
                E_WIDGET_TYPE ewType = E_WIDGET_TYPE.Total;
                if (m_material.shader.name.Equals("EVDAZO/Transparent Color+Alpha")) {
                    ewType = E_WIDGET_TYPE.Layer;
                }
                else if (m_material.shader.name.Equals("EVDAZO/Additive")) {
                    ewType = E_WIDGET_TYPE.Addtive;
                }
                else if (m_material.shader.name.Equals("Unlit/Transparent Colored (Color)")) {
                    ewType = E_WIDGET_TYPE.ColorOnly;
                }
                else {
                    ewType = E_WIDGET_TYPE.Default;
                }
                
                switch (m_eType) {
                case E_TYPE.GrayScale: {
                    switch (ewType) {
                    case E_WIDGET_TYPE.Default:     strShader = "EVDAZO/Transparent GrayScale (Colored)"; break;
                    case E_WIDGET_TYPE.Layer:       strShader = "EVDAZO/Transparent GrayScale (Color+Alpha)"; break;
                    case E_WIDGET_TYPE.Addtive:     strShader = "EVDAZO/Transparent GrayScale (Addtive)"; break;
                    case E_WIDGET_TYPE.ColorOnly:   strShader = "EVDAZO/Transparent GrayScale (ColorOnly)"; break;
                    }
                }
                break;
                }

                if (null != (objShader = Shader.Find(strShader))) {
                    customMaterial.shader = objShader;

                    if (E_WIDGET_TYPE.Layer == ewType) {
                        customMaterial.SetTexture("_MaskTex", m_material.GetTexture("_MaskTex"));
                    }
                }
                else {
                    b = false;
                }
            }
            
            if (!b && null != m_matInst) {
                m_meshRender.sharedMaterials = new Material[] { m_material };
                Object.DestroyImmediate(m_matInst);
                m_matInst = null;
            }

            m_IsRest = false;
        }

        if (null != m_matInst) {
            m_matInst.SetFloat("_Rate", m_fRate);
            if (null != m_material && m_matInst.mainTexture != m_material.mainTexture) {
                m_matInst.mainTexture = m_material.mainTexture;
            }
        }
#endif
    }
    
    public void ResetMesh()
    {
        MakeMesh (null, null, null);
    }

    public void MakeMesh(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols)
    {
        MakeMesh (verts, uvs, cols, null);
    }
    
    public void MakeMesh(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols, SIXList<Vector2> uvs2)
    {
        int nCount = (verts == null) ? 0 : verts.size;
        if (0 < nCount && nCount == uvs.size && nCount == cols.size && 0 == (nCount%4)) {
            if (null == m_meshFilter) {
                m_meshFilter = gameObject.GetComponent<MeshFilter>();
            }
            
            if (null == m_meshFilter) {
                m_meshFilter = gameObject.AddComponent<MeshFilter> ();
            }

            if (65000 > verts.size) {
                int nIndexCount = (nCount >> 1) * 3;
                bool bRefresh   = ( null == m_nIndices || (null != m_nIndices && m_nIndices.Length != nIndexCount));

                if (null == m_mesh) {
                    m_mesh = new Mesh();
                    m_mesh.hideFlags = HideFlags.DontSave;
                    m_mesh.MarkDynamic();
                    bRefresh = true;
                }

                bool bNew = (uvs.buffer.Length != verts.buffer.Length || cols.buffer.Length != verts.buffer.Length ||
                                (null != uvs2 && null != uvs2.buffer && uvs2.buffer.Length != verts.buffer.Length
                             ));
                if (!bNew) {
                    bNew = (null == m_mesh || (null != m_mesh && m_mesh.vertexCount != verts.buffer.Length));
                }

                if (!bNew) {
                    if ((verts.size << 1) < verts.buffer.Length) {
                        bNew = true;
                    }
                }
                
                if (bNew || 65000 < verts.buffer.Length) {
                    if ( bNew ||(null != m_mesh && m_mesh.vertexCount != verts.size)) {
                        m_mesh.Clear();
                        bRefresh = true;
                    }
                    
                    m_mesh.vertices = verts.ToArray();
                    m_mesh.uv       = uvs.ToArray();
                    m_mesh.colors32 = cols.ToArray();

                    if (null != uvs2 && 0 < uvs2.size) {
                        m_mesh.uv1 = uvs2.ToArray();
                    }
                    else {
                        m_mesh.uv1 = null;
                    }
                }
                else {
                    if (m_mesh.vertexCount != verts.buffer.Length) {
                        m_mesh.Clear();
                        bRefresh = true;
                    }
                    
                    m_mesh.vertices = verts.buffer;
                    m_mesh.uv       = uvs.buffer;
                    m_mesh.colors32 = cols.buffer;

                    if (null != uvs2 && 0 < uvs2.size) {
                        m_mesh.uv1 = uvs2.buffer;
                    }
                    else {
                        m_mesh.uv1 = null;
                    }
                }

                if (bRefresh) {
                    m_nIndices = GenerateCachedIndexBuffer(nCount, nIndexCount);
                    m_mesh.triangles = m_nIndices;
                }
                
                m_mesh.RecalculateBounds();                
                m_meshFilter.mesh = m_mesh;
                
                if (null == m_meshRender) {
                    m_meshRender = GetComponent<MeshRenderer> ();
                    if (null == m_meshRender) {
                        m_meshRender = gameObject.AddComponent<MeshRenderer> ();
                        m_meshRender.sharedMaterials = new Material[] { m_material };
                        m_meshRender.enabled = m_IsActive;
                    }
                }
                else if (m_meshRender.sharedMaterial != material) {
                    m_meshRender.sharedMaterials = new Material[] { m_material };
                }
            }
            else {
                if (null != m_meshFilter.mesh) {
                    m_meshFilter.mesh.Clear();
                }
                
                m_nIndices = null;
            }
        }
        else {
            if (null != m_meshFilter && null != m_meshFilter.mesh) {
                m_meshFilter.mesh.Clear();
            }
            
            m_nIndices = null;
        }
    }

    public static int CompareIndex(EVDAZOLayerRenderer lhs, EVDAZOLayerRenderer rhs)
    {
        if (lhs.index > rhs.index) {
            return 1;
        }
        else if (lhs.index < rhs.index) {
            return -1;
        }

        return 0;
    }

    private int[] GenerateCachedIndexBuffer(int vertexCount, int indexCount)
    {
        int nCount = m_listIndexCache.Count;
        for (int i=0; i<nCount; ++i) {
            int[] nIndex = m_listIndexCache[i];
            if (null != nIndex && nIndex.Length == indexCount) {
                return nIndex;
            }
        }
        
        int[] nIndices = new int[indexCount];
        for (int i = 0, j = 0; i < vertexCount; i += 4, j += 6) {
            nIndices[j] = i;
            nIndices[j + 1] = i + 1;
            nIndices[j + 2] = i + 2;

            nIndices[j + 3] = i;
            nIndices[j + 4] = i + 2;
            nIndices[j + 5] = i + 3;
        }

        if (MAX_INDEX_CACHE < m_listIndexCache.Count) {
            m_listIndexCache.RemoveAt(0);
        }
        m_listIndexCache.Add(nIndices);
        return nIndices;
    }
}
