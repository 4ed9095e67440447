/*
 * Animates an image by splitting its quad at divideOffset and moving the split line back and
 * forth: Update moves a position between zero and distance, and OnFill stretches the upper part of
 * the texture and squeezes the lower part around the moved line. A distance at or below 0.00001
 * falls back to the plain single quad.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/2D/Layer/ImageAni")]
[ExecuteInEditMode]
public class EVDAZOLayerImageAni : EVDAZOLayerImage {

    [SerializeField] float m_fDivideOffset;
    [SerializeField] float m_fDistance;
    [SerializeField] float m_fSpeedAni;

    /// <summary>
    /// Current ping-pong offset in world units, kept between 0 and m_fDistance.
    /// </summary>
    float m_fPos;
    /// <summary>
    /// False while the offset grows, true while it shrinks.
    /// </summary>
    bool m_IsDir;
    /// <summary>
    /// Offset in tenths as last reported; -1 makes the next Update mark the widget changed.
    /// </summary>
    int m_nPos = -1;
    bool m_IsPlay = true;
	
	public float divideOffset {
		get { return m_fDivideOffset; }
        set {
            if ( m_fDivideOffset != value ) {
                m_fDivideOffset = value;
                m_IsChanged = true;
            }
        }
	}

	public float distance {
		get { return m_fDistance; }
        set { 
            if ( m_fDistance != value ) {
                m_fDistance = value;
                // A positive distance starts playback and a zero one stops it.
                m_IsPlay = ( 0.00001f < m_fDistance ) ? true : false;
                m_IsChanged = true;
            }
        }
	}
	
	public float speedAni {
		get { return m_fSpeedAni; }
        set {
            if ( m_fSpeedAni != value ) {
                m_fSpeedAni = value;
                m_IsChanged = true;
            }
        }
	}

	public float pos {
		get { return m_fPos; }
	}

    public bool play {
        get { return m_IsPlay; }
        set{ 
            if ( m_IsPlay != value ) {
                m_IsPlay = value;
                m_nPos = -1;
            }
        }
    } 

    public override void Update() {
		float fTime = Time.deltaTime * EVDAZOLayerWidget.TIME_SCALE;
        base.Update();

        if ( m_IsPlay ) {
            float fPos = fTime * m_fSpeedAni;
		    if ( !m_IsDir ) {
                m_fPos += fPos;
                // The offset is clamped at each end and the direction reversed, giving a
                // ping-pong.
                if ( m_fPos >= m_fDistance ) {
                    m_fPos = m_fDistance;
                    m_IsDir = true;
                }
            } else {
                m_fPos -= fPos;
                if ( 0 >= m_fPos ) {
                    m_fPos = 0;
                    m_IsDir = false;
                }
            }
            // Only whole tenths trigger a rebuild: offsets 0.21 and 0.29 both round up to 3, so
            // moving between them leaves m_IsChanged alone.
            int nPos = Mathf.CeilToInt( m_fPos * 10 );
            if ( m_nPos != nPos ) {
                m_nPos = nPos;
                m_IsChanged = true;
            }
        }
    }

	public override void OnFill( List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2 ) {
        if ( 0.00001f < m_fDistance ) { 
    	    Rect uvTex = uv;
            // Dividing by the world scale converts the world-unit offset into the quad's local
            // units, so the split line moves the same distance at any scale.
            Vector2 vCal = new Vector2(  Mathf.Abs( 1.0f / cachedTransform.lossyScale.x ), 1.0f / cachedTransform.lossyScale.y );
            float fMove = vCal.y * m_fPos;
		    
		    verts.Add( new Vector3( 0, 0, 0 ) );
		    verts.Add( new Vector3( 1, 0, 0 ) );
            // The upper quad ends at the split line pushed down by fMove while its UVs still end
            // at divideOffset of the texture height, so the upper texture is stretched.
            verts.Add( new Vector3( 1, -m_fDivideOffset - fMove, 0 ) );
            verts.Add( new Vector3( 0, -m_fDivideOffset - fMove, 0 ) );
		    
            Vector2 uvMin = new Vector2( uvTex.xMin, uvTex.yMax - uvTex.height * m_fDivideOffset );
            Vector2 uvMax = new Vector2( uvTex.xMax, uvTex.yMax );
            uvs.Add( new Vector2( uvMin.x, uvMax.y ) );
            uvs.Add( new Vector2( uvMax.x, uvMax.y ) );
            uvs.Add( new Vector2( uvMax.x, uvMin.y ) );
            uvs.Add( new Vector2( uvMin.x, uvMin.y ) );
		    
		    cols.Add( color );
		    cols.Add( color );
		    cols.Add( color );
		    cols.Add( color );

     		// The lower quad starts at the same moved line and ends at the bottom, squeezing the
     		// rest of the texture.
     		verts.Add( new Vector3( 0, -m_fDivideOffset - fMove, 0 ) );
		    verts.Add( new Vector3( 1, -m_fDivideOffset - fMove, 0 ) );
		    verts.Add( new Vector3( 1, -1, 0 ) );
		    verts.Add( new Vector3( 0, -1, 0 ) );

            Vector2 uvMin2 = new Vector2( uvTex.xMin, uvTex.yMin );
            Vector2 uvMax2 = new Vector2( uvTex.xMax, uvTex.yMax - uvTex.height * m_fDivideOffset );
		    uvs.Add( new Vector2( uvMin2.x, uvMax2.y ) );
		    uvs.Add( new Vector2( uvMax2.x, uvMax2.y ) );
		    uvs.Add( new Vector2( uvMax2.x, uvMin2.y ) );
		    uvs.Add( new Vector2( uvMin2.x, uvMin2.y ) );
		    
		    cols.Add( color );
		    cols.Add( color );
		    cols.Add( color );
		    cols.Add( color );
        } else {
            base.OnFill( verts, uvs, cols, uvs2 );
        }
	}
}
