/*
 * Turns a GameObject hierarchy and its layer components into one flat byte array, and rebuilds a
 * hierarchy from such bytes. GameObject2Data walks the tree depth first, and each object appends
 * its fields as small byte arrays to a shared list that _GetList2Bytes joins at the end.
 * Data2GameObject reads the same layout back, passing one offset by ref through every reader. Both
 * directions keep a list of transforms in visit order, so each object can store its parent, and
 * later find it, as an index into that list. The writer and the reader must stay in step field for
 * field: a field added on one side must be added at the same place on the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
	애니메이션, 파일 스트림 구조  ( 01. 2015 .05 )
	
	Prefab와 EVDAZOMotion 컴포넌트를 바이트 스트림 데이터화 하는 과정이다.
	*/

public class	EVDAZOPrefab2Package
{
	/// <summary>
	/// The returned array holds the whole subtree in pre-order, with each object's record followed
	/// by the records of its children.
	/// </summary>
	public static byte[]			GameObject2Data( GameObject go )
	{
		// Each entry holds one field already in bytes; _GetList2Bytes joins them in insertion
		// order, so the order of this list is the order of the bytes.
		List<byte[]>				listBuffer = new List<byte[]>();
		// Transforms in the order they are written; an object's position in this list is the index
		// its children store as their parent.
		List<Transform>				listDepth = new List<Transform>();
		
		_Gameobject2Data( go , listBuffer , listDepth );
		
		return _GetList2Bytes( listBuffer );
	}
	
	/// <summary>
	/// Returns null for null input or when nothing was built; a count that does not fit the
	/// remaining bytes raises ArgumentOutOfRangeException through _ReadCount.
	/// </summary>
	public static GameObject		Data2GameObject( byte[] szData )
	{
		if ( szData == null )
			return null;
		
		// The recursive reader fills this in creation order, so index 0 is the root object.
		List<Transform>				listDepth = new List<Transform>();
		int							nOffset = 0;
		
		// Only one root record is read; any bytes after its subtree are ignored.
		_Data2GameObject( szData , ref nOffset , listDepth );
		
		return ( 0 < listDepth.Count ) ? listDepth[ 0 ].gameObject : null;
	}
	
	/// <summary>
	/// Layout: begin, end, loop count and loop flag are read back as four 32-bit ints, then a delay
	/// count and that many 4-byte floats follow, so a motion with 2 delays takes 5*4 + 2*4 = 28
	/// bytes.
	/// </summary>
	public static byte[]			_Motion2Data( EVDAZOMotion motion )
	{
		List<byte[]>				listBuffer = new List<byte[]>();
		
		listBuffer.Add( BitConverter.GetBytes( motion.beginFrame ) );
		listBuffer.Add( BitConverter.GetBytes( motion.endFrame ) );
		listBuffer.Add( BitConverter.GetBytes( motion.loopCount ) );
		// The flag is stored as a full int, so the reader advances by sizeof(int) here as it does
		// for every other field.
		listBuffer.Add( BitConverter.GetBytes( motion.loop ? (int)1 : (int)0 ) );
		
		listBuffer.Add( BitConverter.GetBytes( (int)motion.delays.Length ) );
		for ( int i = 0; i < motion.delays.Length; ++i )
			listBuffer.Add( BitConverter.GetBytes( motion.delays[ i ] ) );
		
		return _GetList2Bytes( listBuffer );
	}
	
	/// <summary>
	/// Adds a new EVDAZOMotion to go on each call, so a sprite with n motions gets n motion
	/// components on the same object.
	/// </summary>
	public static EVDAZOMotion		_Data2Motion( GameObject go , byte[] szData , ref int nOffset )
	{
		EVDAZOMotion					motion = go.AddComponent< EVDAZOMotion >();
		
		motion.beginFrame = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
		motion.endFrame = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
		motion.loopCount = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
		// Only the exact value 1 reads as true; the writer stores either 1 or 0.
		motion.loop = ( 1 == BitConverter.ToInt32( szData , nOffset ) ) ? true : false;nOffset += sizeof( int );
		
		// The count must be non-negative and fit the remaining bytes at 4 bytes per delay, or
		// _ReadCount throws before the array is allocated.
		motion.delays = new float[ _ReadCount( szData , ref nOffset , sizeof( float ) ) ];
		for ( int i = 0; i < motion.delays.Length; ++i )
		{
			motion.delays[ i ] = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		}
		
		return motion;
	}
	
	/// <summary>
	/// Writes one object's record, then recurses into its children in child order; the order of
	/// writes here is exactly the order in which _Data2GameObject reads.
	/// </summary>
	private static void				_Gameobject2Data( GameObject go , List< byte[] > listBuffer , List< Transform > listDepth )
	{
		byte[]						szData = null;
		// -1 marks an object whose parent is not among the objects already written; for the root
		// this holds even when it has a parent in the scene.
		int							nDepthParent = -1;
		
		if ( null != go.transform.parent )
		{
			// Searches everything written so far; traversal is pre-order, so any non-root object's
			// parent was written earlier and is found here.
			for ( int i = 0; i < listDepth.Count; ++i )
			{
				if ( listDepth[ i ] == go.transform.parent )
				{
					nDepthParent = i;
					break;
				}
			}
		}
		
		// The parent index is written before this object joins listDepth, so an object cannot name
		// itself as its parent.
		listBuffer.Add( BitConverter.GetBytes( nDepthParent ) );
		listDepth.Add( go.transform );
		
		// The name is length-prefixed: a 4-byte byte count, then the UTF-8 bytes; a 3-character
		// ASCII name takes 4 + 3 bytes.
		szData = System.Text.Encoding.UTF8.GetBytes( go.name );
		listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
		listBuffer.Add( szData );
		
		listBuffer.Add( BitConverter.GetBytes( go.layer ) );
		
		listBuffer.Add( BitConverter.GetBytes( go.transform.localPosition.x ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localPosition.y ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localPosition.z ) );
		// Rotation is stored as three Euler angles and rebuilt on read with Quaternion.Euler.
		listBuffer.Add( BitConverter.GetBytes( go.transform.localRotation.eulerAngles.x ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localRotation.eulerAngles.y ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localRotation.eulerAngles.z ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localScale.x ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localScale.y ) );
		listBuffer.Add( BitConverter.GetBytes( go.transform.localScale.z ) );
		
		// All four lookups run, but only the first match in the chain below is written, checked in
		// the order sprite, mask, tiling, image; an object with none of them is written as a plain
		// GameObject.
		EVDAZOLayerImage				layerImage = go.GetComponent< EVDAZOLayerImage >();
		EVDAZOLayerMaskImage			layerMask = go.GetComponent< EVDAZOLayerMaskImage >();
		EVDAZOLayerSprite			layerSprite = go.GetComponent< EVDAZOLayerSprite >();
		EVDAZOLayerTilingImage		layerTilingImage = go.GetComponent< EVDAZOLayerTilingImage >();
		
		if ( null != layerSprite )
		{
			// The type tag comes first so the reader knows which field block follows; its value is
			// the position in E_TYPE, so reordering that enum changes the format.
			listBuffer.Add( BitConverter.GetBytes( (int)E_TYPE.Sprite ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.depth ) );
			// Each colour channel takes a full 4-byte int, and the reader casts it back to a byte;
			// 255 is written as four bytes and read back as 255.
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.color.r ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.color.g ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.color.b ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.color.a ) );
			
			// Enum values are stored as their int value and cast back to the enum on read.
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.pivot ) );
			listBuffer.Add( BitConverter.GetBytes( layerSprite.offset.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerSprite.offset.y ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerSprite.shader ) );
			
			szData = System.Text.Encoding.UTF8.GetBytes( layerSprite.formatName );
			listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
			listBuffer.Add( szData );
			
			listBuffer.Add( BitConverter.GetBytes( layerSprite.directCount ) );
			
			// Each motion follows this count inline as its own block from _Motion2Data, with no
			// length prefix of its own.
			listBuffer.Add( BitConverter.GetBytes( layerSprite.motionCount ) );
			
			for ( int i = 0; i < layerSprite.motionCount; ++i )
				listBuffer.Add( _Motion2Data( layerSprite.motions[ i ] ) );
		}
		else if ( null != layerMask )
		{
			// The mask block has the same leading fields as the sprite block, followed by two
			// length-prefixed names and a flip flag stored as an int.
			listBuffer.Add( BitConverter.GetBytes( (int)E_TYPE.Mask ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.depth ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.color.r ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.color.g ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.color.b ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.color.a ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.pivot ) );
			listBuffer.Add( BitConverter.GetBytes( layerMask.offset.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerMask.offset.y ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerMask.shader ) );
			
			szData = System.Text.Encoding.UTF8.GetBytes( layerMask.spriteName );
			listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
			listBuffer.Add( szData );

			szData = System.Text.Encoding.UTF8.GetBytes( layerMask.spriteMaskName );
			listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
			listBuffer.Add ( szData );

			listBuffer.Add( BitConverter.GetBytes( layerMask.flip ? 1 : 0 ) );
		}
		else if ( null != layerTilingImage )
		{
			// After its name, the tiling block stores count, step and offsetObj as pairs of
			// floats, then two bool flags as ints.
			listBuffer.Add( BitConverter.GetBytes( (int)E_TYPE.Tiling ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.depth ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.color.r ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.color.g ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.color.b ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.color.a ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.pivot ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.offset.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.offset.y ) );

			listBuffer.Add( BitConverter.GetBytes( (int)layerTilingImage.shader ) );
			
			szData = System.Text.Encoding.UTF8.GetBytes( layerTilingImage.spriteName  );
			listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
			listBuffer.Add( szData );

			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.count.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.count.y ) );

			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.step.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.step.y ) );

			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.offsetObj.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.offsetObj.y ) );

			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.bg ? 1 : 0 ) );
			listBuffer.Add( BitConverter.GetBytes( layerTilingImage.flipObj ? 1 : 0 ) );
		}
		else if ( null != layerImage )
		{
			// Image comes last in the chain, so an object that also has a sprite, mask or tiling
			// component is never written as an image.
			listBuffer.Add( BitConverter.GetBytes( (int)E_TYPE.Image ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.depth ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.color.r ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.color.g ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.color.b ) );
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.color.a ) );
			
			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.pivot ) );
			listBuffer.Add( BitConverter.GetBytes( layerImage.offset.x ) );
			listBuffer.Add( BitConverter.GetBytes( layerImage.offset.y ) );

			listBuffer.Add( BitConverter.GetBytes( (int)layerImage.shader ) );
			
			szData = System.Text.Encoding.UTF8.GetBytes( layerImage.spriteName );
			listBuffer.Add( BitConverter.GetBytes( szData.Length ) );
			listBuffer.Add( szData );

			listBuffer.Add( BitConverter.GetBytes( layerImage.flip ? 1 : 0 ) );
		}
		else
			listBuffer.Add( BitConverter.GetBytes( (int)E_TYPE.GameObject ) );
		
		// The child count comes before the children so the reader knows how many nested records to
		// consume.
		listBuffer.Add( BitConverter.GetBytes( go.transform.childCount ) );
		for ( int i = 0; i < go.transform.childCount; ++i )
		{
			Transform				childObj = go.transform.GetChild( i );
			
			_Gameobject2Data( childObj.gameObject , listBuffer , listDepth );
		}
	}
	
	/// <summary>
	/// Reads one record at nOffset, creates its GameObject and recurses for its children; when it
	/// returns, nOffset sits just past the whole subtree.
	/// </summary>
	private static void				_Data2GameObject( byte[] szData , ref int nOffset , List<Transform> listDepth )
	{
		// The object is created before any field is read, so an exception partway leaves the
		// objects created so far in the scene.
		GameObject					gameObj = new GameObject();
		
		EVDAZOLayerImage				layerImage = null;
		EVDAZOLayerMaskImage			layerMask = null;
		EVDAZOLayerSprite			layerSprite = null;
		EVDAZOLayerTilingImage		layerTilingImage = null;
		
		int							nDepthParent = BitConverter.ToInt32( szData , nOffset );
		nOffset += sizeof( int );
		
		// An index of -1, or one not yet in listDepth, leaves the object at the scene root; with
		// data from the writer every parent index is smaller than the count, since parents are
		// read first.
		if ( -1 != nDepthParent && listDepth.Count > nDepthParent )
		{
			// The parent is set before the local transform values below, so those values land
			// relative to this parent rather than being shifted by reparenting.
			gameObj.transform.parent = listDepth[ nDepthParent ];
		}
		
		// Added right after parenting, so its index matches the index the writer gave it.
		listDepth.Add( gameObj.transform );

		// The element size is 1 because the name is raw bytes; a length of 5 needs at least 5
		// bytes left after the count.
		int					nLength = _ReadCount( szData , ref nOffset , 1 );
		
		byte[]				szName = new byte[ nLength ];
		System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
		nOffset += nLength;
		
		gameObj.name = System.Text.Encoding.UTF8.GetString( szName );
		
		gameObj.layer = BitConverter.ToInt32( szData , nOffset );
		nOffset += sizeof( int );
		
		Vector3				vector3 = Vector3.zero;
		
		vector3.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vector3.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vector3.z = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		gameObj.transform.localPosition = vector3;
		
		Vector3				vRotate = Vector3.zero;

		vRotate.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vRotate.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vRotate.z = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		gameObj.transform.localRotation = Quaternion.Euler( vRotate.x , vRotate.y , vRotate.z );
		
		Vector3				vScale = Vector3.zero;

		vScale.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vScale.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		vScale.z = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
		gameObj.transform.localScale = vScale;
		
		// A tag that matches no case, like GameObject, adds no component and reads no field block.
		E_TYPE				eType = (E_TYPE)BitConverter.ToInt32( szData , nOffset );
		nOffset += sizeof( int );
		
		switch ( eType )
		{
		case E_TYPE.Sprite :
			{
				layerSprite = gameObj.AddComponent< EVDAZOLayerSprite >();

				layerSprite.depth = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Color32		c;
				c.r = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.g = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.b = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.a = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				layerSprite.color = c;
				
				layerSprite.pivot = (EVDAZOLayerWidget.E_PIVOT)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Vector2		v = Vector2.zero;
				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerSprite.pivotOffset = v;
				
				layerSprite.shader = (EVDAZOLayerImage.E_SHADER)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				nLength = _ReadCount( szData , ref nOffset , 1 );
				
				szName = new byte[ nLength ];
				System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
				nOffset += nLength;
				
				layerSprite.formatName = System.Text.Encoding.UTF8.GetString( szName );
				
				layerSprite.directCount = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				
				// Each motion takes at least 20 bytes (five ints with an empty delay list), so the
				// count check uses 20 per element; 3 motions need at least 60 bytes left.
				EVDAZOMotion[]		motions = new EVDAZOMotion[ _ReadCount( szData , ref nOffset , sizeof( int ) * 5 ) ];

				// nLength is reused here as the loop index.
				for ( nLength = 0; nLength < motions.Length; ++nLength )
					motions[ nLength ] = _Data2Motion( gameObj , szData , ref nOffset );
				
				layerSprite.motions = motions;
			}
			break;
		case E_TYPE.Mask :
			{
				layerMask = gameObj.AddComponent< EVDAZOLayerMaskImage >();

				layerMask.depth = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Color32		c;
				c.r = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.g = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.b = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.a = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				layerMask.color = c;
				
				layerMask.pivot = (EVDAZOLayerWidget.E_PIVOT)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Vector2		v = Vector2.zero;
				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerMask.pivotOffset = v;
				
				layerMask.shader = (EVDAZOLayerImage.E_SHADER)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				nLength = _ReadCount( szData , ref nOffset , 1 );
				
				szName = new byte[ nLength ];
				System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
				nOffset += nLength;

				layerMask.spriteName = System.Text.Encoding.UTF8.GetString ( szName );

				nLength = _ReadCount( szData , ref nOffset , 1 );
				
				szName = new byte[ nLength ];
				System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
				nOffset += nLength;
				
				layerMask.spriteMaskName = System.Text.Encoding.UTF8.GetString( szName );
				
				layerMask.flip = ( 1 == BitConverter.ToInt32( szData , nOffset ) ) ? true : false;nOffset += sizeof( int );
			}
			break;
		case E_TYPE.Image :
			{
				layerImage = gameObj.AddComponent< EVDAZOLayerImage >();

				layerImage.depth = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Color32		c;
				c.r = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.g = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.b = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.a = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				layerImage.color = c;
				
				layerImage.pivot = (EVDAZOLayerWidget.E_PIVOT)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Vector2		v = Vector2.zero;
				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerImage.pivotOffset = v;
				
				layerImage.shader = (EVDAZOLayerImage.E_SHADER)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				
				nLength = _ReadCount( szData , ref nOffset , 1 );
				
				szName = new byte[ nLength ];
				System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
				nOffset += nLength;

				layerImage.spriteName = System.Text.Encoding.UTF8.GetString ( szName );
				
				layerImage.flip = ( 1 == BitConverter.ToInt32( szData , nOffset ) ) ? true : false;nOffset += sizeof( int );
			}
			break;
		case E_TYPE.Tiling :
			{
				layerTilingImage = gameObj.AddComponent< EVDAZOLayerTilingImage >();
				
				layerTilingImage.depth = BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Color32		c;
				c.r = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.g = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.b = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				c.a = (byte)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				layerTilingImage.color = c;
				
				layerTilingImage.pivot = (EVDAZOLayerWidget.E_PIVOT)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );

				Vector2		v = Vector2.zero;
				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerTilingImage.pivotOffset = v;
				
				layerTilingImage.shader = (EVDAZOLayerImage.E_SHADER)BitConverter.ToInt32( szData , nOffset );nOffset += sizeof( int );
				
				nLength = _ReadCount( szData , ref nOffset , 1 );
				
				szName = new byte[ nLength ];
				System.Buffer.BlockCopy( szData , nOffset , szName , 0 , nLength );
				nOffset += nLength;

				layerTilingImage.spriteName = System.Text.Encoding.UTF8.GetString ( szName );

				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerTilingImage.count = v;

				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerTilingImage.step = v;
				
				v.x = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				v.y = BitConverter.ToSingle( szData , nOffset );nOffset += sizeof( float );
				layerTilingImage.offsetObj = v;
				
				layerTilingImage.bg = ( 1 == BitConverter.ToInt32( szData , nOffset ) ) ? true : false;nOffset += sizeof( int );
				layerTilingImage.flipObj = ( 1 == BitConverter.ToInt32( szData , nOffset ) ) ? true : false;nOffset += sizeof( int );
			}
			break;
		}
		
		// The children are read recursively right after this record, matching the writer's
		// pre-order layout.
		int			nChildCount = _ReadCount( szData , ref nOffset , sizeof( int ) );
		
		for ( int i = 0; i < nChildCount; ++i )
			_Data2GameObject( szData , ref nOffset , listDepth );
	}
	
	/// <summary>
	/// Reads a 4-byte count and advances past it, then checks it against what is left: a negative
	/// count, or count * nElementSize above the remaining bytes, throws. The product is taken in
	/// long so a huge count cannot wrap around; a count of 10 at size 4 with 36 bytes left gives 40
	/// &gt; 36 and throws.
	/// </summary>
	private static int				_ReadCount( byte[] szData , ref int nOffset , int nElementSize )
	{
		int				nCount = BitConverter.ToInt32( szData , nOffset );
		nOffset += sizeof( int );
		
		if ( nCount < 0 || (long)nCount * nElementSize > (long)( szData.Length - nOffset ) )
			throw new ArgumentOutOfRangeException( "szData" );
		
		return nCount;
	}
	
	/// <summary>
	/// Sums the lengths first so the result is allocated once, then copies each buffer in list
	/// order; an empty list gives an empty array.
	/// </summary>
	private static byte[]			_GetList2Bytes( List<byte[]> listBuffer )
	{
		int				nTotalLength = 0;
		
		foreach ( byte[] buffer in listBuffer )
		{
			nTotalLength += buffer.Length;
		}
		
		byte[]			szData = new byte[ nTotalLength ];
		
		int				nOffset = 0;
		foreach ( byte[] buffer in listBuffer )
		{
			System.Buffer.BlockCopy( buffer , 0 , szData , nOffset , buffer.Length );
			nOffset += buffer.Length;
		}
		
		return szData;
	}
	
	/// <summary>
	/// Written as ints starting at 0 for Sprite; Total is never written by this class.
	/// </summary>
	private enum E_TYPE { Sprite , Mask, Tiling, Image , GameObject , Total };
}
