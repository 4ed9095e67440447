/*
 * Collects math helpers for the 2D layer code: four-way direction lookups, quarter-turn rotation
 * of cell grids stored as row-major strings, conversion between pixel and normalized texture
 * coordinates, widget bounds and collision tests, Bezier and rotation math, texture resizing,
 * screen-to-camera scaling and date-range checks. Every method is static and no field holds state,
 * so calls can be made in any order. The methods that depend on the screen read Unity's Screen
 * size at the moment they are called.
 */
using UnityEngine;

public class EVDAZOMath 
{	
	/// <summary>
	/// RTOA, ATOR and GetDirection use this constant; it rounds to the same float as Mathf.PI.
	/// </summary>
	public const float PI = 3.1415926535f;
	/// <summary>
	/// Each value has two names. Indexes 0 to 3 follow the order used by GetSelDirection,
	/// GetDirection and the rotation helpers, and Total (4) is the count.
	/// </summary>
	public enum E_DIR
	{
		RightDown = 0, 	Right = RightDown,
		RightUp = 1, 	Up = RightUp,
		LeftUp = 2, 	Left = LeftUp,
		LeftDown = 3, 	Down = LeftDown,

		Total
	}

	/// <summary>
	/// Moves vSrcPos toward vDstPos by at most fSpeed and returns true once it lands on the target.
	/// Example: from (0,0,0) to (3,4,0) at speed 2 the distance is 5, so the point moves to
	/// (1.2,1.6,0) and false is returned.
	/// </summary>
	public static bool Moving(ref Vector3 vSrcPos, Vector3 vDstPos, float fSpeed)
	{
		Vector3 vDirection = vDstPos-vSrcPos;
		float fRound = Mathf.Min(fSpeed, vDirection.magnitude);
		vSrcPos += vDirection.normalized * fRound;
		if(fRound >= vDirection.magnitude)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps 0 to (1,0), 1 to (0,-1), 2 to (-1,0) and 3 to (0,1); any other value yields (0,0).
	/// </summary>
	public static Vector2 GetSelDirection(int nDir)
	{
		Vector2 ptDir = Vector2.zero;
		switch((E_DIR)nDir)
		{
			case E_DIR.RightDown:
            ptDir.x = 1.0f; ptDir.y = 0.0f;
			break;
			case E_DIR.RightUp:
            ptDir.x = 0.0f; ptDir.y = -1.0f;
			break;
			case E_DIR.LeftUp:
            ptDir.x = -1.0f; ptDir.y = 0.0f;
			break;
			case E_DIR.LeftDown:
            ptDir.x = 0.0f; ptDir.y = 1.0f;
			break;
		}

		return ptDir;
	}

	/// <summary>
	/// Returns the E_DIR index pointing from vSrc toward vDst using only x and y, or -1 when the
	/// two points coincide.
	/// </summary>
	public static int GetDirection(Vector3 vSrc, Vector3 vDst)
    {
        return GetDirection(vSrc.x - vDst.x, vSrc.y - vDst.y);
    }

    /// <summary>
    /// Gives the opposite direction: 0 to 2, 1 to 3, 2 to 0, 3 to 1. For example 3 gives 2 + 1 - 2
    /// = 1.
    /// </summary>
    public static int GetInvDirection(int nDir)
    {
        return 2 + nDir % 2 - (nDir / 2) * 2;
    }

    public static int GetDirection(float fX, float fY)
    {
        // Offsets under 0.0001 on both axes count as no direction.
        if (0.0001f > Mathf.Abs(fX) && 0.0001f > Mathf.Abs(fY))
        {
            return -1;
        }
        // Adding 180 degrees to atan2(-fY, fX) puts the angle in 0..360, and each 90-degree band
        // selects one direction. Example: fX 0 and fY -1 gives 90 + 180 = 270, which is band 3,
        // and (4 - 3) % 4 = 1 (Up).
        float fAngle = Mathf.Atan2(-fY, fX) / PI * 180.0f + 180.0f;
        fAngle = 0 > fAngle ? (360.0f) + fAngle : fAngle;
        // An angle of exactly 360 falls in band 4, and the % 4 folds it back to 0.
        return (4 - ((int)(fAngle / 90.0f))) % 4;
    }

	/// <summary>
	/// Rotates an nSizeX by nSizeY grid stored row-major in strBlock by nDir quarter turns;
	/// positions that are not written keep '0'. Example: "AB" as a 2 by 1 grid with nDir 1 becomes
	/// "BA", read as a column one cell wide.
	/// </summary>
	public static string GetRotate(int nDir, string strBlock, int nSizeX, int nSizeY)
	{
		char[] szBlock = new char[strBlock.Length];
		int nRX = 0;
		int nRY = 0;
		
		for (int iy = 0; iy < szBlock.Length; ++iy)
			szBlock[iy] = '0';
		
		for (int iy = 0; iy < nSizeY; ++iy)
		{
			for (int ix = 0; ix < nSizeX; ++ix)
			{
				_GeSelRotate(ref nRX, ref nRY, ix, iy, nDir, nSizeX, nSizeY);
				// After a quarter turn (directions 1 and 3) the destination row width is nSizeY.
				szBlock[nRX + nRY * ((nDir == 1 || nDir == 3) ? nSizeY : nSizeX)] = strBlock[ix + iy * nSizeX];
			}
		}
		return new string(szBlock);
	}
    
	
	/// <summary>
	/// Rotates a collision mask of nCrashX by nCrashY cells inside a grid whose rows are nSize
	/// characters wide, using that same stride for source and destination; a 1 by 1 mask is
	/// returned as given.
	/// </summary>
	public static string GetRotate(ref int nX, ref int nY, ref int nPosInfo, int nOldPos, int nDir, int nTotalDir, string szCrashPos, int nSize, int nCrashX, int nCrashY)
	{
		if( nCrashX == 1 && nCrashY == 1 ) return szCrashPos;

		char[] szPos = new char[szCrashPos.Length];
		int nRX = 0;
		int nRY = 0;
		for(int i=0; i<szPos.Length; ++i)
			szPos[i] = '0';

		// For two-facing objects, a mask that is wider than tall, or larger than one cell on both
		// sides, turns any nonzero nDir into 3.
		if( nTotalDir == 2 )
		{
			if( nCrashX > nCrashY || (1 < nCrashX && 1 < nCrashY) ) 
				nDir = nDir == 0 ? 0 : 3;
		}
		for(int y=0; y<nCrashY; ++y)
		{
			for(int x=0; x<nCrashX; ++x)
			{
				_GeSelRotate(ref nRX, ref nRY, x, y, nDir, nCrashX, nCrashY);
				szPos[nRX+nRY*nSize] = szCrashPos[x+y*nSize];
			}
		}
		return new string(szPos);
	}

	/// <summary>
	/// Maps cell (x, y) to its rotated cell: 0 keeps it, 1 gives (y, width-1-x), 2 mirrors both
	/// axes and 3 gives (height-1-y, x). Any other nDir leaves the outputs as they were passed in.
	/// </summary>
	static void _GeSelRotate(ref int nRX, ref int nRY, int x, int y, int nDir, int nCrashX, int nCrashY)
	{
		switch(nDir)
		{
			case 0:
				nRX = x;
				nRY = y;
				break;
			case 1:
				nRX = y;
				nRY = nCrashX-1-x;
				break;
			case 2:
				nRX = nCrashX-1-x;
				nRY = nCrashY-1-y;
				break;
			case 3:
				nRX = nCrashY-1-y;
				nRY = x;
				break;
		}
	}

	/// <summary>
	/// Divides by the texture size; for example (32, 8) on a 64 by 32 texture gives (0.5, 0.25).
	/// </summary>
	public static Vector2 ConvertToTexCoords (Vector2 pt, int width, int height)
	{
		Vector2 size = Vector2.zero;
		size.x = pt.x / (float)width;
		size.y = pt.y / (float)height;
		return size;
	}

	/// <summary>
	/// Multiplies by the texture size and floors to whole pixels: (0.5, 0.25) on 64 by 32 gives
	/// (32, 8).
	/// </summary>
	public static Vector2 ConvertToPixels (Vector2 pt, int width, int height)
	{
		Vector2 size = Vector2.zero;
		size.x = Mathf.Floor(pt.x * width);
		size.y = Mathf.Floor(pt.y * height);
		return size;
	}

	public static Rect ConvertToPixels (Rect rc, int width, int height)
	{
		Rect actual = rc;
		// A zero width or height returns the rectangle unchanged.
		if( 0 == width || 0 == height ) return actual;
		actual.x = Mathf.Floor(rc.x * width);
		actual.y = Mathf.Floor(rc.y * height);
		actual.width = Mathf.Floor(rc.width * width);
		actual.height = Mathf.Floor(rc.height * height);
		return actual;
	}

	//! Convert the specified pixel coordinates to texture coordinates.
	public static Rect ConvertToTexCoords (Rect rc, int width, int height)
	{
		Rect actual = rc;
		
		// A zero size returns the input unchanged instead of dividing by zero.
		if( 0 == width || 0 == height ) return actual;
		actual.x = rc.x / (float)width;
		actual.y = rc.y / (float)height;
		actual.width = rc.width / (float)width;
		actual.height = rc.height / (float)height;
		return actual;
	}
	

	/// <summary>
	/// Insets a UV rectangle by half a texel on each side. Example: (0, 0, 0.5, 0.5) on a 64 by 64
	/// texture becomes pixels (0.5, 0.5, 31, 31), then UV (0.0078125, 0.0078125, 0.484375,
	/// 0.484375).
	/// </summary>
	public static Rect GetUV(Rect rcUV, int width, int height)
	{
		Rect rcTrim = rcUV;
		if(0 >= width || 0 >= height) return rcTrim;
		rcTrim.x = rcUV.x * width + 0.5f;
		rcTrim.y = rcUV.y * height + 0.5f;
		rcTrim.width = rcUV.width * width - 1.0f;
		rcTrim.height = rcUV.height * height - 1.0f;
		rcTrim = ConvertToTexCoords(rcTrim, width, height);
		return rcTrim;
	}

	
	/// <summary>
	/// Uses tm both as the space of the result and as the root of the widget search.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds (Transform tm)
	{
		return CalculateRelativeWidgetBounds(tm, tm, false);
	}

	public static Bounds CalculateRelativeWidgetBounds (Transform tm, bool IsChildPanel)
	{
		return CalculateRelativeWidgetBounds(tm, tm, IsChildPanel);
	}

	
	/// <summary>
	/// Builds the bounds, in root's local space, of every QUADELORWidget under child. With
	/// IsChildPanel set, only widgets whose panel matches the panel found for child are counted.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child, bool IsChildPanel)
	{
		QUADELORPanel pnl = QUADELORPanel.Find(child);
		QUADELORWidget[] widgets = child.GetComponentsInChildren<QUADELORWidget>();
		Matrix4x4 toLocal = root.worldToLocalMatrix;
		Bounds bt = new Bounds(Vector3.zero, Vector3.zero);
		bool IsFirst = true;
		foreach(QUADELORWidget w in widgets)
		{
			//! 패널이 다르면 처리하지 않음.
			if( IsChildPanel && w.panel != pnl ) continue;

			// Corners come from relativeSize and pivotOffset in the widget's own space. With
			// pivotOffset (0, 0) and size (100, 50), the center is (50, -25) and the half size
			// (50, 25), so x spans 0..100 and y spans -50..0.
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float fx = (offset.x + 0.5f) * size.x;
			float fy = (offset.y - 0.5f) * size.y;
			size *= 0.5f;
			Transform t = w.cachedTransform;

			Vector3 v = toLocal.MultiplyPoint3x4(t.TransformPoint( new Vector3(fx - size.x, fy - size.y, 0f) ));
			// The first corner seeds the bounds so the origin is not forced in; with no widgets, a
			// zero-sized bounds at the origin is returned.
			if(IsFirst )
			{
				IsFirst = false;
				bt = new Bounds(v, Vector3.zero);
			}
			else 
				bt.Encapsulate(v);

			bt.Encapsulate(toLocal.MultiplyPoint3x4(t.TransformPoint( new Vector3(fx - size.x, fy + size.y, 0f) )));
			bt.Encapsulate(toLocal.MultiplyPoint3x4(t.TransformPoint( new Vector3(fx + size.x, fy - size.y, 0f) )));
			bt.Encapsulate(toLocal.MultiplyPoint3x4(t.TransformPoint( new Vector3(fx + size.x, fy + size.y, 0f) )));
		}
		return bt;
	}

	/// <summary>
	/// Shrinks ptSize to fit ptSrcSize while keeping its aspect; a size that already fits is
	/// returned unchanged, and z is always 1. Example: (200, 100) into (100, 100) gives a rate of
	/// 100 / 200 = 0.5, so the result is (100, 50).
	/// </summary>
	public static Vector3 GetScaleRate(Vector2 ptSize, Vector2 ptSrcSize)
	{
		Vector3 vResult = Vector3.one;
		float fRate = 1.0f;
		if(ptSize.x > ptSrcSize.x || ptSize.y > ptSrcSize.y)
		{
			if(ptSize.x > ptSize.y)
				fRate = (ptSize.y > ptSrcSize.y ? Mathf.Min(ptSrcSize.x,ptSrcSize.y) : ptSrcSize.x) / ptSize.x;
			else
				fRate = (ptSize.x > ptSrcSize.x ? Mathf.Min(ptSrcSize.x,ptSrcSize.y) : ptSrcSize.y) / ptSize.y;
		}
		vResult.x = ptSize.x * fRate;
		vResult.y = ptSize.y * fRate;
		return vResult;
	}

	/// <summary>
	/// Always scales, up or down, so the longer side of ptSize equals the matching side of
	/// ptSrcSize; equal sides use y. Example: (50, 25) into (100, 80) gives a rate of 2 and (100,
	/// 50).
	/// </summary>
	public static Vector3 GetScaleGreatRate(Vector2 ptSize, Vector2 ptSrcSize)
	{
		Vector3 vResult = Vector3.one;
		float fRate = 1.0f;
		if(ptSize.x > ptSize.y)
			fRate = (ptSrcSize.x) / ptSize.x;
		else
			fRate = (ptSrcSize.y) / ptSize.y;
		vResult.x = ptSize.x * fRate;
		vResult.y = ptSize.y * fRate;
		return vResult;
	}

	/// <summary>
	/// Compares centers and half extents. Abs lets rectangles with a negative size work, and the
	/// strict less-than means rectangles that only share an edge do not collide.
	/// </summary>
	public static bool IsCollision(Rect rcDest, Rect rcSrc)
    {
        Vector2 ptSrcRadius = Vector2.zero;
        Vector2 ptSrcCenter = Vector2.zero;
        Vector2 ptDestRadius = Vector2.zero;
        Vector2 ptDestCenter = Vector2.zero;

        ptSrcRadius.x = Mathf.Abs(rcSrc.xMax - rcSrc.xMin) * 0.5f;
        ptSrcRadius.y = Mathf.Abs(rcSrc.yMax - rcSrc.yMin) * 0.5f;
        ptDestRadius.x = Mathf.Abs(rcDest.xMax - rcDest.xMin) * 0.5f;
        ptDestRadius.y = Mathf.Abs(rcDest.yMax - rcDest.yMin) * 0.5f;

        ptSrcCenter.x = rcSrc.xMin + ptSrcRadius.x;
        ptSrcCenter.y = rcSrc.yMin + ptSrcRadius.y;
        ptDestCenter.x = rcDest.xMin + ptDestRadius.x;
        ptDestCenter.y = rcDest.yMin + ptDestRadius.y;

        return Mathf.Abs(ptSrcCenter.x - ptDestCenter.x) < (ptSrcRadius.x + ptDestRadius.x) &&
                Mathf.Abs(ptSrcCenter.y - ptDestCenter.y) < (ptSrcRadius.y + ptDestRadius.y);
    }

	/// <summary>
	/// Min edges are inclusive and max edges exclusive, so a point on xMax or yMax is outside; z is
	/// ignored.
	/// </summary>
	public static bool IsCollision(Rect rcDest, Vector3 vMouse)
	{
		if (rcDest.xMin <= vMouse.x && rcDest.xMax > vMouse.x)
		{
			if (rcDest.yMin <= vMouse.y && rcDest.yMax > vMouse.y)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Converts radians to degrees; ATOR does the reverse.
	/// </summary>
	public static float RTOA(float fRadian)
    {
        return fRadian /  PI * 180.0f;
    }

    public static float ATOR(float fAngle)
    {
        return fAngle / 180.0f * PI;
    }

    /// <summary>
    /// Quadratic Bezier with ptSeg as the control point, using weights (1-t)^2, 2t(1-t) and t^2. At
    /// t = 0.5 the result is 0.25 of ptSrc, 0.5 of ptSeg and 0.25 of ptDst.
    /// </summary>
    public static Vector2 GetBezier(Vector2 ptSrc, Vector2 ptDst, Vector2 ptSeg, float fTime)
    {
        float fTime_Pow_2 = fTime * fTime;
        float fSeg_1 = 2.0f *  fTime * (1.0f - fTime);
        float fSeg_S = (1.0f - fTime) * (1.0f - fTime);

        Vector2 vResult = Vector2.zero;
        vResult.x = ptSrc.x * fSeg_S + ptSeg.x * fSeg_1 + ptDst.x * fTime_Pow_2;
        vResult.y = ptSrc.y * fSeg_S + ptSeg.y * fSeg_1 + ptDst.y * fTime_Pow_2;

        return vResult;
    }

    public static Vector3 GetBezier(Vector3 ptSrc, Vector3 ptDst, Vector3 ptSeg, float fTime)
    {
        float fTime_Pow_2 = fTime * fTime;
        float fSeg_1 = 2.0f *  fTime * (1.0f - fTime);
        float fSeg_S = (1.0f - fTime) * (1.0f - fTime);
        // Only x and y are blended; z of the result stays 0.
        Vector3 vResult = Vector3.zero;
        vResult.x = ptSrc.x * fSeg_S + ptSeg.x * fSeg_1 + ptDst.x * fTime_Pow_2;
        vResult.y = ptSrc.y * fSeg_S + ptSeg.y * fSeg_1 + ptDst.y * fTime_Pow_2;

        return vResult;
    }

	/// <summary>
	/// Resamples source into a new texture of the target size with bilinear filtering, then
	/// destroys source, so callers must drop their reference to it.
	/// </summary>
	public static Texture2D ResizeTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false, true);
		Color[] rpixels = result.GetPixels(0);
		// This simplifies to 1 / targetWidth, so each target column advances by one target pixel
		// in normalized coordinates; the same holds for rows.
		float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
		float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
		for (int px = 0; px < rpixels.Length; px++)
		{
			// px % targetWidth is the column and px / targetWidth the row in the flat pixel array.
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px % (float)targetWidth),
			                                             incY * Mathf.Floor(px / targetWidth));
		}
		result.SetPixels(rpixels,0);
		result.Apply(false);
		
		// The source is destroyed at once; setting it to null only clears the local parameter.
		GameObject.DestroyImmediate(source);
		source = null;
		
		return result;
	}

	/// <summary>
	/// Returns a half-height that makes the visible width equal fSrcWidth: height/2 times
	/// fSrcWidth/width. Example: width 720 on a 1440 by 2880 screen gives 720, and 720 * 2 * 1440 /
	/// 2880 is 720 again.
	/// </summary>
	public static float GetScreenCamera(float fSrcWidth)
	{
		float fWidth = Screen.width;
		float fHeihgt = Screen.height;
		return (fHeihgt/2.0f) * (1.0f/(fWidth/fSrcWidth));
	}
		
	/// <summary>
	/// The x scale works out to 1, since fResultWidth equals fSrcWidth, and y is scaled by the
	/// visible height over fSrcHeight. In the 1440 by 2880 example with height 1280, the visible
	/// height is 1440, so y is multiplied by 1.125.
	/// </summary>
	public static Vector3 GetPosition2Camera(float fSrcWidth, float fSrcHeight, Vector3 vPos)
	{
		float fScreenCamera = GetScreenCamera(fSrcWidth);
		float fResultWidth = (Screen.width * fScreenCamera * 2.0f / Screen.height);
		float fResultHeight = (fScreenCamera * 2.0f);
		Vector3 vResult = vPos;
		vResult.x = vResult.x / fSrcWidth * fResultWidth;
		vResult.y = vResult.y / fSrcHeight * fResultHeight;
		return vResult;
	}

	/// <summary>
	/// Same as above but sizes the view from fCameraWidth, so x is scaled by fCameraWidth /
	/// fSrcWidth.
	/// </summary>
	public static Vector3 GetPosition2Camera(float fSrcWidth, float fSrcHeight, Vector3 vPos, float fCameraWidth)
	{
		float fScreenCamera = GetScreenCamera(fCameraWidth);
		float fResultWidth = (Screen.width * fScreenCamera * 2.0f / Screen.height);
		float fResultHeight = (fScreenCamera * 2.0f);
		Vector3 vResult = vPos;
		vResult.x = vResult.x / fSrcWidth * fResultWidth;
		vResult.y = vResult.y / fSrcHeight * fResultHeight;
		return vResult;
	}
	
	/// <summary>
	/// 받은 시간을 시작 시간 기준으로 스타트가 지났는지를 체크.
	/// </summary>
	/// <returns><c>true</c>, if date time in was ised, <c>false</c> otherwise.</returns>
	/// <param name="dateTimeNow">Date time now.</param>
	/// <param name="dateTimeBegin">Date time begin.</param>
	/// <param name="dateTimeEnd">Date time end.</param>
	public static bool IsDateTimeIn(System.DateTime dateTimeNow
		, System.DateTime dateTimeBegin
		, System.DateTime dateTimeEnd)
	{
		//! Start
		if(0.0 < dateTimeNow.Subtract(dateTimeBegin).TotalSeconds)
		{
			//! End
			if(0.0 < dateTimeEnd.Subtract(dateTimeNow).TotalSeconds)
			{
				// Reached only when now is strictly after begin and strictly before end; a time
				// equal to either end returns false.
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 받은 시간을 기준으로 날짜가 지났는지를 체크.
	/// dateTimeNow는 체크할 시간
	/// </summary>
	/// <returns><c>true</c>, if date in was ised, <c>false</c> otherwise.</returns>
	/// <param name="dateTimeNow">Date time now.</param>
	/// <param name="dateTimeBeginS">Date time begin S.</param>
	/// <param name="dateTimeEndS">Date time end S.</param>
	public static bool IsDateIn(System.DateTime dateTimeNow
		, System.DateTime dateTimeBeginS
		, System.DateTime dateTimeEndS)
	{
		//! Start
		System.DateTime dateTimeBegin = new System.DateTime(
			dateTimeBeginS.Year, dateTimeBeginS.Month, dateTimeBeginS.Day
			, 0, 0, 0);
		// Begin is widened to midnight of its day and end to 23:59:59 of its day, and both checks
		// are inclusive, so whole calendar days are compared.
		System.DateTime dateTimeEnd = new System.DateTime(
			dateTimeEndS.Year, dateTimeEndS.Month, dateTimeEndS.Day
			, 23, 59, 59);

		//! Start
		if(0.0 > dateTimeNow.Subtract(dateTimeBegin).TotalSeconds)
			return false;

		//! End
		if(0.0 > dateTimeEnd.Subtract(dateTimeNow).TotalSeconds)
			return false;

		return true;
	}

	/// <summary>
	/// 받은 시간을 기준으로 시간을 체크 Start End를 체크
	/// </summary>
	/// <returns><c>true</c>, if time in was ised, <c>false</c> otherwise.</returns>
	/// <param name="dateTimeNow">Date time now.</param>
	/// <param name="dateTimeBeginS">Date time begin S.</param>
	/// <param name="dateTimeEndS">Date time end S.</param>
	public static bool IsTimeIn(System.DateTime dateTimeNow
	                            , System.DateTime dateTimeBeginS
	                            , System.DateTime dateTimeEndS)
	{
		//! Start
		System.DateTime dateTimeBegin = new System.DateTime(
			dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day
			, dateTimeBeginS.Hour, dateTimeBeginS.Minute, dateTimeBeginS.Second);
		// Only the times of day of begin and end are used, placed on now's date. If end's time of
		// day is earlier than begin's, no time matches.
		System.DateTime dateTimeEnd = new System.DateTime(
			dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day
			, dateTimeEndS.Hour, dateTimeEndS.Minute, dateTimeEndS.Second);
		
		//! Start
		if(0.0 > dateTimeNow.Subtract(dateTimeBegin).TotalSeconds)
			return false;
		
		//! End
		if(0.0 > dateTimeEnd.Subtract(dateTimeNow).TotalSeconds)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Returns midnight of the next given weekday after today, so the same weekday gives a date one
	/// week ahead. Example: on a Wednesday (3), asking for Monday (1) gives -2, plus 7 is 5 days
	/// ahead.
	/// </summary>
	public static System.DateTime GetLeftDateTime(System.DayOfWeek dayOfWeek, System.DateTime dateTimeNow)
	{
		System.DateTime dateTime;
		int nDays = (int)dayOfWeek - (int)dateTimeNow.DayOfWeek;
		if(0 >= nDays) nDays = 7 + nDays;
		dateTime = new System.DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, 0, 0, 0);
		dateTime = dateTime.AddDays(nDays);
		return dateTime;
	}

	/// <summary>
	/// Rotates ptRect about ptPos by fRotate radians, counterclockwise when y points up; for
	/// example (1, 0) rotated about the origin by PI/2 gives (0, 1).
	/// </summary>
	public static Vector2 GetRectToPos(Vector2 ptRect, Vector2 ptPos, float fRotate)
    {
        float fX = ptRect.x - ptPos.x;
        float fY = ptRect.y - ptPos.y;
        float fCos = Mathf.Cos(fRotate);
        float fSin = Mathf.Sin(fRotate);
        Vector2 ptResult = Vector2.zero;
        ptResult.x = ptPos.x + fX * fCos - fY * fSin;
        ptResult.y = ptPos.y + fX * fSin + fY * fCos;
        return ptResult;
    }

    /// <summary>
    /// Returns the four corners of a ptSize rectangle centered on ptPos and rotated by fRotate
    /// radians. Before rotation, with y up, they are ordered top-left, top-right, bottom-right,
    /// bottom-left.
    /// </summary>
    public static Vector2[] GetRect2Vertex(Vector2 ptPos, Vector2 ptSize, float fRotate)
    {
        Vector2[] ptVertex = new Vector2[4];
        ptVertex[0] = GetRectToPos(new Vector2(ptPos.x - ptSize.x / 2.0f, ptPos.y + ptSize.y / 2.0f), ptPos, fRotate);
        ptVertex[1] = GetRectToPos(new Vector2(ptPos.x + ptSize.x / 2.0f, ptPos.y + ptSize.y / 2.0f), ptPos, fRotate);
        ptVertex[2] = GetRectToPos(new Vector2(ptPos.x + ptSize.x / 2.0f, ptPos.y - ptSize.y / 2.0f), ptPos, fRotate);
        ptVertex[3] = GetRectToPos(new Vector2(ptPos.x - ptSize.x / 2.0f, ptPos.y - ptSize.y / 2.0f), ptPos, fRotate);

        return ptVertex;
    }
}
