/*
 * Places and sizes a scroll thumb over a background image from a position within [0, rangeMax].
 * SetPos clamps the position and keeps the overshoot to stretch the thumb. It writes the thumb
 * transform only when that changes. SetRange reruns SetPos with the current position.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/ScrollBar")]
public class QUADELORScrollBar : MonoBehaviour
{
    public enum E_TYPE
    {
        Horz,
        Vert,
        Total,
    }

    public float pos;
    public float rangeMax;
    public E_TYPE type;
    public QUADELORSliceImage imageBG;
    public QUADELORSliceImage imageThumb;
    public float size = 1f;
    public Vector2 gap;
    public float sizeThumbMin = 10f;

    public void SetPos(float fPos)
    {
        float fOver = 0f;
        if (0f > fPos)
        {
            fOver = -fPos;
            pos = 0f;
        }
        else if (rangeMax < fPos)
        {
            fOver = fPos - rangeMax;
            pos = rangeMax;
        }
        else
        {
            pos = fPos;
        }

        // A range of 1e-5 or less pins the thumb at its start.
        float fRate = (1e-5f >= rangeMax ? 0f : pos / rangeMax);

        Rect rtBG = imageBG.rectLocal;
        Vector3 vPos = imageThumb.cachedTransform.localPosition;
        Vector3 vScale = imageThumb.cachedTransform.localScale;

        // The track is the background widened by gap on every side. Any type other than Horz,
        // including Total, uses the vertical branch.
        rtBG.x -= gap.x;
        rtBG.width += gap.x * 2;
        rtBG.y -= gap.y;
        rtBG.height += gap.y * 2;

        if (E_TYPE.Horz == type)
        {
            // Example: track width 200, rangeMax 100 and size 1 give a thumb of 100, and pos 50
            // puts it 50 past xMin. A request of 120 clamps to 100 with overshoot 20, stretching
            // the thumb to 110.
            vScale.x = rtBG.width - (rangeMax * size);
            vScale.x = Mathf.Max(vScale.x, sizeThumbMin);

            //plus*
            vScale.x = vScale.x + ((rtBG.width - vScale.x) * fOver / rtBG.width);
            vScale.x = Mathf.Min(vScale.x, rtBG.width);

            vPos.x = rtBG.xMin + (fRate * (rtBG.width - vScale.x)) - imageThumb.cachedTransform.parent.position.x;
        }
        else
        {
            vScale.y = rtBG.height - (rangeMax * size);
            vScale.y = Mathf.Max(vScale.y, sizeThumbMin);

            //plus*
            vScale.y = vScale.y + ((rtBG.height - vScale.y) * fOver / rtBG.height);
            vScale.y = Mathf.Min(vScale.y, rtBG.height);

            // Vertical thumbs start at the top (yMax) and move down as pos grows.
            vPos.y = rtBG.yMax - (fRate * (rtBG.height - vScale.y)) - imageThumb.cachedTransform.parent.position.y;
        }

        if (1e-7f < (imageThumb.cachedTransform.localPosition - vPos).magnitude || 1e-7f < (imageThumb.cachedTransform.localScale - vScale).magnitude)
        {
            imageThumb.cachedTransform.localPosition = vPos;
            imageThumb.cachedTransform.localScale = vScale;
            imageThumb.changed = true;
        }
    }

    public void SetRange(float fRange)
    {
        rangeMax = fRange;
        SetPos(pos);
    }
}
