// Stands in for TNet's TNBehaviour: a script that works through the TNObject on its object or a parent.
using UnityEngine;

public abstract class TNBehaviour : MonoBehaviour
{
    TNObject mTNO;

    public TNObject tno
    {
        get
        {
            if (mTNO == null) mTNO = TNObject.Find(transform);
            return mTNO;
        }
    }

    protected virtual void OnEnable()
    {
        TNObject obj = tno;
        if (obj != null) obj.rebuildMethodList = true;
    }
}
