/*
 * Renders a batch of quads as one dynamic mesh on this game object and picks a clipping shader for
 * it. MakeMesh checks the vertex, UV and color streams, creates the MeshFilter, MeshRenderer and
 * Mesh on first use, and fills them with triangle indices taken from a static cache shared by
 * every instance. UpdateTM places this object at a source transform and, through each object's
 * listDC, places its child draw calls there too, stepping each back on z. Before rendering,
 * OnWillRenderObject swaps in a private material copy with a clipping shader when clipping is on,
 * and pushes the clip values to that copy every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Draw Call")]
public class QUADELORDrawCall : MonoBehaviour
{
    #region Internal

    //-------------------------------------------------------------------------
    // Instance
    //-------------------------------------------------------------------------

    private const int MAX_INDEX_CACHE = 10;
    /// <summary>
    /// Index arrays shared by all instances and looked up by length alone. The oldest is evicted
    /// only when the count already exceeds MAX_INDEX_CACHE, so up to 11 arrays are held. Callers
    /// get the cached array itself, which must not be modified.
    /// </summary>
    private static List<int[]> m_listIndexCache = new List<int[]>(MAX_INDEX_CACHE);

    #endregion

    #region Declaration

    public enum E_CLIPPING
    {
        None,
        HardClip,
        AlphaClip,
        SoftClip,
    }

    /// <summary>
    /// Shader family read from the base material's shader name. Total serves only as a "not matched
    /// yet" marker and is turned into Default before the variant lookup.
    /// </summary>
    enum E_WIDGET_TYPE
    {
        Default,
        Font,
        Layer,
        FontPack,
        Total,
    }

    #endregion

    #region Fields

    /// <summary>
    /// Further draw calls driven from this one: UpdateTM repositions them and DestroyChild destroys
    /// their components.
    /// </summary>
    private List<QUADELORDrawCall> m_listDC = new List<QUADELORDrawCall>();
    private Transform m_tmCach;
    private Material m_material;
    private Mesh m_mesh;
    private MeshFilter m_meshFilter;
    private MeshRenderer m_meshRender;

    private E_CLIPPING m_eClipping = E_CLIPPING.None;
    private Vector4 m_vClipRange = new Vector4(0f, 0f, 0f, 0f);
    private Vector2 m_ptClipSoft = new Vector2(0f, 0f);
    /// <summary>
    /// Marks that the shader choice must be made again. It starts true so the first render resolves
    /// it, is set by the clipping setter on a change, and is cleared once OnWillRenderObject has
    /// chosen.
    /// </summary>
    private bool m_IsRest = true;
    /// <summary>
    /// Per-instance copy of m_material, used only while a clipping shader is active. It is
    /// destroyed when rendering falls back to the shared material, and in OnDestroy.
    /// </summary>
    private Material m_matInst;

    /// <summary>
    /// Absolute z target used by UpdateTM; zero means no target, so the source's z is kept.
    /// </summary>
    private float m_fZOrder;
    /// <summary>
    /// Index array last set on the mesh, taken from the shared cache. It is null after an invalid
    /// MakeMesh, so the next valid call sets triangles again.
    /// </summary>
    private int[] m_nIndices;

    #endregion

    #region Property

    public List<QUADELORDrawCall> listDC { get { return m_listDC; } }

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach)
                m_tmCach = transform;
            return m_tmCach;
        }
    }

    public Material material
    {
        set { m_material = value; }
        get { return m_material; }
    }

    /// <summary>
    /// Each quad has 4 vertices and 2 triangles, so halving the vertex count gives the triangle
    /// count, e.g. 12 vertices give 6. Reads m_mesh, which exists only after a valid MakeMesh.
    /// </summary>
    public int triangles
    {
        get { return m_mesh.vertexCount >> 1; }
    }

    public E_CLIPPING clipping
    {
        set
        {
            // Only a real change requests a new shader choice, so UpdateTM setting the same mode
            // on every call causes no shader lookup.
            if (value != m_eClipping)
            {
                m_eClipping = value;
                m_IsRest = true;
            }
        }
        get { return m_eClipping; }
    }

    public Vector4 clipRange
    {
        set { m_vClipRange = value; }
        get { return m_vClipRange; }
    }

    public Vector2 clipSoftness
    {
        set { m_ptClipSoft = value; }
        get { return m_ptClipSoft; }
    }

    /// <summary>
    /// Clones m_material on first use and makes the clone the renderer's only material, so later
    /// shader and texture changes leave the shared material untouched. Needs m_meshRender, which
    /// MakeMesh sets.
    /// </summary>
    Material customMaterial
    {
        get
        {
            if (null == m_matInst)
            {
                m_matInst = new Material(m_material);
                m_meshRender.sharedMaterials = new Material[] { m_matInst };
            }

            return m_matInst;
        }
    }

    public float zOrder
    {
        set { m_fZOrder = value; }
        get { return m_fZOrder; }
    }

    #endregion

    #region MonoBehaviour functions

    void OnWillRenderObject()
    {
        // The shader is chosen only when flagged and when a base material with a shader exists;
        // the clip values further down are still pushed every frame.
        if (m_IsRest && null != m_material && null != m_material.shader)
        {
            bool bOK = !(E_CLIPPING.None == m_eClipping);
            if (bOK)
            {
                string strShader = string.Empty;
                Shader shader = null;
                E_WIDGET_TYPE eType = E_WIDGET_TYPE.Total;

                // Maps the base shader name to a widget family; a name that matches none of these
                // falls back to Default.
                if (m_material.shader.name.Equals("EVDAZO/Transparent Color+Alpha"))
                    eType = E_WIDGET_TYPE.Layer;

                if (m_material.shader.name.Equals("SIXFont/Transparent Colored") ||
                    m_material.shader.name.Equals("GUI/Text Shader"))
                    eType = E_WIDGET_TYPE.Font;

                if (m_material.shader.name.Equals("Unlit/Transparent Colored (Packed)"))
                    eType = E_WIDGET_TYPE.FontPack;

                if (E_WIDGET_TYPE.Total == eType)
                    eType = E_WIDGET_TYPE.Default;

                // Picks the variant for the clip mode and family, e.g. AlphaClip with a Font
                // material gives the font AlphaClip shader.
                switch (m_eClipping)
                {
                    case E_CLIPPING.HardClip:
                        switch (eType)
                        {
                            case E_WIDGET_TYPE.Default: strShader = "Unlit/Transparent Colored (HardClip)"; break;
                            case E_WIDGET_TYPE.Font: strShader = "SIXFont/Transparent Colored (HardClip)"; break;
                            case E_WIDGET_TYPE.Layer: strShader = "EVDAZO/Transparent Colored (HardClip)"; break;
                            case E_WIDGET_TYPE.FontPack: strShader = "SIXFont/Transparent Colored Packed (HardClip)"; break;
                        }
                        break;
                    case E_CLIPPING.AlphaClip:
                        switch (eType)
                        {
                            case E_WIDGET_TYPE.Default: strShader = "Unlit/Transparent Colored (AlphaClip)"; break;
                            case E_WIDGET_TYPE.Font: strShader = "SIXFont/Transparent Colored (AlphaClip)"; break;
                            case E_WIDGET_TYPE.Layer: strShader = "EVDAZO/Transparent Colored (AlphaClip)"; break;
                            case E_WIDGET_TYPE.FontPack: strShader = "SIXFont/Transparent Colored Packed (AlphaClip)"; break;
                        }
                        break;
                    case E_CLIPPING.SoftClip:
                        switch (eType)
                        {
                            case E_WIDGET_TYPE.Default: strShader = "Unlit/Transparent Colored (SoftClip)"; break;
                            case E_WIDGET_TYPE.Font: strShader = "SIXFont/Transparent Colored (SoftClip)"; break;
                            case E_WIDGET_TYPE.Layer: strShader = "EVDAZO/Transparent Colored (SoftClip)"; break;
                            case E_WIDGET_TYPE.FontPack: strShader = "SIXFont/Transparent Colored Packed (SoftClip)"; break;
                        }
                        break;
                }

                // If the variant is not found, bOK turns false and the plain material is restored
                // below, the same as with clipping off.
                shader = Shader.Find(strShader);
                if (null != shader)
                {
                    customMaterial.shader = shader;

                    // Layer materials carry a mask texture that the clipping variant also needs,
                    // so it is copied from the base material.
                    if (eType == E_WIDGET_TYPE.Layer)
                        customMaterial.SetTexture("_MaskTex", m_material.GetTexture("_MaskTex"));
                }
                else
                {
                    bOK = false;
                }
            }

            if (!bOK)
            {
                // Clipping is off or no shader was found: the shared material goes back on the
                // renderer and the copy is destroyed, so a later change starts from a fresh clone.
                m_meshRender.sharedMaterials = new Material[] { m_material };

                if (null != m_matInst)
                {
                    DestroyImmediate(m_matInst);
                    m_matInst = null;
                }
            }

            // Cleared even on fallback, so a missing shader is not searched for again until the
            // clipping mode changes.
            m_IsRest = false;
        }

        if (null != m_matInst)
        {
            m_matInst.SetVector("_ClipRange", m_vClipRange);
            // Sharpness defaults to 1000 per axis when softness is zero. Otherwise it is the clip
            // range's z or w divided by the softness, e.g. z = 100 and softness.x = 10 give 10.
            Vector2 vClipSharp = new Vector2(1000.0f, 1000.0f);
            if (0.0f < m_ptClipSoft.x)
                vClipSharp.x = m_vClipRange.z / m_ptClipSoft.x;

            if (0.0f < m_ptClipSoft.y)
                vClipSharp.y = m_vClipRange.w / m_ptClipSoft.y;

            m_matInst.SetVector("_ClipSharpness", vClipSharp);

            // Keeps the copy's main texture in step with the base material, which can change after
            // the copy was made.
            if (null != m_material && m_matInst.mainTexture != m_material.mainTexture)
                m_matInst.mainTexture = m_material.mainTexture;
        }
    }

    void OnDestroy()
    {
        // The mesh and the material copy are both created by this component, so it destroys them
        // here, then the child draw calls.
        if (null != m_mesh)
        {
            m_mesh.Clear();
            DestroyImmediate(m_mesh);
            m_mesh = null;
        }

        if (null != m_matInst)
        {
            DestroyImmediate(m_matInst);
            m_matInst = null;
        }

        DestroyChild();
    }

    #endregion

    #region Implementation

    public void DestroyChild()
    {
        // Destroys each child's QUADELORDrawCall component with DestroyImmediate, not its game
        // object, then empties the list.
        if (0 < m_listDC.Count)
        {
            for (int i = 0; i < m_listDC.Count; i++)
            {
                QUADELORDrawCall dc = m_listDC[i];
                DestroyImmediate(dc);
            }
            m_listDC.Clear();
        }
    }

    public void UpdateTM(Transform tm, E_CLIPPING eClipping, Vector4 vRange, Vector2 ptClipSoft, int nCount)
    {
        // Goes through the clipping property so that a changed mode triggers a new shader choice;
        // range and softness are plain values read on each render.
        clipping = eClipping;
        m_vClipRange = vRange;
        m_ptClipSoft = ptClipSoft;

        Vector3 pt = tm.position;
        // With zOrder zero, the object sits nCount × 0.001 below the source's z; otherwise it sits
        // at zOrder minus that step. E.g. source z 5, zOrder 2, nCount 1: 5 − (0.001 + 3) = 1.999.
        pt.z -= nCount * 0.001f + ((m_fZOrder != 0.0f) ? pt.z - m_fZOrder : 0.0f);
        cachedTransform.position = pt;
        cachedTransform.rotation = tm.rotation;
        // The source's world scale becomes this object's local scale.
        cachedTransform.localScale = tm.lossyScale;

        // Children are placed from the same source transform with counts 1, 2, 3…, each stepped
        // further back; each child then does the same for its own list.
        for (int i = 0; i < listDC.Count; i++)
        {
            QUADELORDrawCall dc = listDC[i];
            dc.UpdateTM(tm, eClipping, vRange, ptClipSoft, i + 1);
        }
    }

    public void MakeMesh(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols)
    {
        MakeMesh(verts, uvs, cols, null);
    }

    /// <summary>
    /// Builds the mesh from the used part of the given lists. uvs2, when given and non-empty, goes
    /// to the second UV channel. Invalid input clears the current mesh instead.
    /// </summary>
    public void MakeMesh(SIXList<Vector3> verts, SIXList<Vector2> uvs, SIXList<Color32> cols, SIXList<Vector2> uvs2)
    {
        int nVertCount = verts.size;

        // Valid input needs at least one vertex, equal sizes for verts, uvs and cols, and whole
        // quads; e.g. 6 vertices fail the modulo-4 test and take the else branch.
        if (0 < nVertCount && nVertCount == uvs.size && nVertCount == cols.size && 0 == nVertCount % 4)
        {
            // Six indices per quad: 8 vertices give (8 >> 1) × 3 = 12.
            int nIndices = (nVertCount >> 1) * 3;
            bool bUpdateIndices = (null == m_nIndices || !(m_nIndices.Length == nIndices));

            if (null == m_meshFilter)
            {
                m_meshFilter = GetComponent<MeshFilter>();
                if (null == m_meshFilter)
                    m_meshFilter = gameObject.AddComponent<MeshFilter>();
            }

            if (null == m_meshRender)
            {
                m_meshRender = GetComponent<MeshRenderer>();
                if (null == m_meshRender)
                {
                    m_meshRender = gameObject.AddComponent<MeshRenderer>();
                    // A renderer added here starts with the shared material; a renderer found on
                    // the object keeps whatever it already has.
                    m_meshRender.sharedMaterials = new Material[] { m_material };
                }
            }

            if (null == m_mesh)
            {
                m_mesh = new Mesh();
                // The mesh is not saved with the scene and is marked dynamic for frequent updates.
                // A new mesh has no triangles, so indices must be set.
                m_mesh.hideFlags = HideFlags.DontSave;
                m_mesh.MarkDynamic();
                bUpdateIndices = true;
            }
            else if (m_mesh.vertexCount != verts.size)
            {
                bUpdateIndices = true;
                m_mesh.Clear();
            }

            // This is fast thanks to the custom SIXList. For now it's the best option.
            bool bFastCopy = (uvs.buffer.Length != verts.buffer.Length ||
                              cols.buffer.Length != verts.buffer.Length ||
                              (null != uvs2 && null != uvs2.buffer && uvs2.buffer.Length != verts.buffer.Length));

            // A true bFastCopy selects the ToArray path below. It is set when the streams' backing
            // arrays differ in length, when the mesh's vertex count differs from that length, or
            // when less than half the array is used, e.g. size 20 in a 64-slot array, since 40 <
            // 64.
            if (!bFastCopy)
                bFastCopy = (null == m_mesh || m_mesh.vertexCount != verts.buffer.Length);

            if (!bFastCopy && (verts.size << 1) < verts.buffer.Length)
                bFastCopy = true;

            // Backing arrays over 65000 entries also take the ToArray path.
            if (bFastCopy || 65000 < verts.buffer.Length)
            {
                // Slow operation due to the memory being fragmented. Only doing this when really necessary.
                if (bFastCopy || m_mesh.vertexCount != verts.size)
                {
                    // Clearing first lets the new arrays set a different vertex count; Unity
                    // rejects UV or color arrays whose length differs from the current vertex
                    // count.
                    m_mesh.Clear();
                    bUpdateIndices = true;
                }

                m_mesh.vertices = verts.ToArray();
                m_mesh.uv = uvs.ToArray();
                m_mesh.colors32 = cols.ToArray();

                if (null != uvs2 && 0 < uvs2.size)
                    m_mesh.uv1 = uvs2.ToArray();
            }
            else // Otherwise the buffer is 25% faster to set. Most UI changes fall under this criteria.
            {
                if (m_mesh.vertexCount != verts.buffer.Length)
                {
                    m_mesh.Clear();
                    bUpdateIndices = true;
                }

                // The backing arrays are given whole, including unused slots past size. The index
                // buffer only references the first size vertices, so the extra ones are not drawn.
                m_mesh.vertices = verts.buffer;
                m_mesh.uv = uvs.buffer;
                m_mesh.colors32 = cols.buffer;

                if (null != uvs2 && 0 < uvs2.size)
                    m_mesh.uv1 = uvs2.buffer;
            }

            // Triangles are set only when the index count changed or the mesh was created or
            // cleared, since Clear drops them.
            if (bUpdateIndices)
            {
                m_nIndices = GenerateCachedIndexBuffer(nVertCount, nIndices);
                m_mesh.triangles = m_nIndices;
            }
            m_mesh.RecalculateBounds();
            m_meshFilter.mesh = m_mesh;
        }
        else
        {
            // Invalid input empties the mesh and forgets the indices, so the next valid call sets
            // triangles again.
            if (null != m_meshFilter && null != m_meshFilter.mesh)
                m_meshFilter.mesh.Clear();
            m_nIndices = null;
        }
    }

    /// <summary>
    /// Caches the index buffer.
    /// </summary>

    int[] GenerateCachedIndexBuffer(int vertexCount, int indexCount)
    {
        // Any cached array of the right length can be reused, because its content depends only on
        // the count (indexCount / 6 quads).
        for (int i = 0, imax = m_listIndexCache.Count; i < imax; ++i)
        {
            int[] ind = m_listIndexCache[i];
            if (null != ind && ind.Length == indexCount)
                return ind;
        }

        int[] indices = new int[indexCount];
        int index = 0;

        // Each quad i..i+3 becomes triangles (i, i+1, i+2) and (i, i+2, i+3); for the first quad
        // that gives 0,1,2,0,2,3.
        for (int i = 0; i < vertexCount; i += 4)
        {
            indices[index++] = i;
            indices[index++] = i + 1;
            indices[index++] = i + 2;

            indices[index++] = i;
            indices[index++] = i + 2;
            indices[index++] = i + 3;
        }

        // Avoid too many redundancies
        if (m_listIndexCache.Count > MAX_INDEX_CACHE)
            m_listIndexCache.RemoveAt(0);

        // Remember it for the next game objects
        m_listIndexCache.Add(indices);
        return indices;
    }
    #endregion
}
