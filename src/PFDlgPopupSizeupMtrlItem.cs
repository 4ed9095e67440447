/*
 * One slot in the size-up material popup, holding an icon and two labels; now writes labelBefore,
 * max writes labelAfter, and image simply reads or replaces imageItem.
 */
using UnityEngine;

[AddComponentMenu("PizzaHolic/Popup/DlgPopupSizeupMtrlItem")]
public class PFDlgPopupSizeupMtrlItem : MonoBehaviour {

    public QUADELORImage imageItem;
    public QUADELORLabel labelBefore;
    public QUADELORLabel labelAfter;

    public QUADELORImage image {
        get { return imageItem; }
        set { imageItem = value; }
    }

    public string now {
        set {
            labelBefore.text = value;
        }
    }

    public string max {
        set {
            labelAfter.text = value;
        }
    }

}
