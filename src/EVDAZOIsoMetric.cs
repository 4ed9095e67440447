/*
 * Converts between cells of a diamond-shaped isometric grid and pixel positions, and between cells
 * and flat wall or tile indices. The cell-to-pixel and pixel-to-cell formulas are inverses, so a
 * cell survives the round trip. Pixel y grows more negative as cells go deeper into the map.
 */
using UnityEngine;

public class EVDAZOIsoMetric
{
    public static Vector2 GetPixelSize(Vector2 ptTile, int nTileX, int nTileY, int nMaxWidth)
    {
        Vector2 ptSize = Vector2.zero;

        // Width is the tile width times nTileX, since the halving and doubling cancel. Height
        // counts half-tile steps: a 64x32 tile with nTileY 8 and nMaxWidth 10 gives 16 * 18 = 288.
        ptSize.x = (ptTile.x / 2) * nTileX * 2;
        ptSize.y = (ptTile.y / 2) * (nTileY + nMaxWidth);

        return ptSize;
    }

    public static Vector2 GetPixel2Sel(Vector2 ptTile, Vector3 vPos)
    {
        Vector2 ptSel = Vector2.zero;
        float fPosX = vPos.x / (-ptTile.x / 2.0f);
        float fPosY = vPos.y / (-ptTile.y / 2.0f);

        // Undoes GetSel2Pixel, where fPosX holds selY - selX and fPosY holds selY + selX. A 64x32
        // tile puts cell (2,3) at (-32,-80), which gives fPosX 1 and fPosY 5, so x = (5-1)/2 = 2
        // and y = 3.
        ptSel.x = (fPosY - fPosX) / 2;
        ptSel.y = (fPosY + fPosX) / 2;

        ptSel.x = Mathf.Floor(ptSel.x);
        ptSel.y = Mathf.Floor(ptSel.y);

        return ptSel;
    }

    public static float GetSel2PixelX(Vector2 ptTile, int nSelX, int nSelY)
    {
        return -ptTile.x / 2 * (nSelY - nSelX);
    }

    public static float GetSel2PixelY(Vector2 ptTile, int nSelX, int nSelY)
    {
        return -ptTile.y / 2 * (nSelY + nSelX);
    }

    public static Vector2 GetSel2PixelVec2(Vector2 ptTile, int nSelX, int nSelY)
    {
        Vector2 ptPos = new Vector2(GetSel2PixelX(ptTile, nSelX, nSelY), GetSel2PixelY(ptTile, nSelX, nSelY));
        return ptPos;
    }

    public static Vector3 GetSel2Pixel(Vector2 ptTile, int nSelX, int nSelY)
    {
        return GetSel2Pixel(ptTile, nSelX, nSelY, false);
    }

    public static Vector3 GetSel2Pixel(Vector2 ptTile, Vector2 ptSel)
    {
        // The (int) cast truncates toward zero, whereas GetPixel2Sel floors.
        return GetSel2Pixel(ptTile, (int)ptSel.x, (int)ptSel.y, false);
    }

    public static Vector3 GetSel2Pixel(Vector2 ptTile, int nSelX, int nSelY, bool IsCenter)
    {
        Vector2 ptPos = GetSel2PixelVec2(ptTile, nSelX, nSelY);

        Vector3 vPos = new Vector3(ptPos.x, ptPos.y, 0.0f);
        if (IsCenter)
        {
            // Moves the point half a tile height below the cell's anchor point.
            vPos.y -= ptTile.y / 2;
        }

        return vPos;
    }

    public static Vector3 GetSel2Pixel(Vector2 ptTile, Vector2 ptSel, bool IsCenter)
    {
        Vector2 ptPos = GetSel2PixelVec2(ptTile, (int)ptSel.x, (int)ptSel.y);

        Vector3 vPos = new Vector3(ptPos.x, ptPos.y, 0.0f);
        if (IsCenter)
        {
            vPos.y -= ptTile.y / 2;
        }

        return vPos;
    }

    public static Vector2 GetWallIdx2Sel(int nIndex, int nMaxHeight)
    {
        // Wall indices run up the x = 0 edge and then along the y = 0 edge. With nMaxHeight 4,
        // index 0 is (0,3), index 3 is (0,0) and index 4 is (1,0); GetSel2WallIdx reverses this
        // mapping.
        int nPosX = nMaxHeight <= nIndex ? nIndex - nMaxHeight + 1 : 0;
        int nPosY = nMaxHeight <= nIndex ? 0 : nMaxHeight - nIndex - 1;

        return new Vector2(nPosX, nPosY);
    }

    public static int GetSel2WallIdx(int nX, int nY, int nMaxHeight)
    {
        return nX == 0 ? (nMaxHeight - nY - 1) : (nMaxHeight + nX - 1);
    }

    public static int GetSel2TileIdx(int nX, int nY, int nMaxWidth)
    {
        // Row-major index, with nMaxWidth cells per row.
        return nX + nY * nMaxWidth;
    }
}
