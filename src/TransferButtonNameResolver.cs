/*
 * Sets the localized captions of the two device transfer buttons in Awake; a label not found at
 * its path is left untouched.
 */
using UnityEngine;

public class TransferButtonNameResolver : MonoBehaviour
{
    private void Awake()
    {
        var copyLabel = this.transform.Bind<UILabel>("Btn_Detail_CopyTo_AnyDevice/Label_Detail_CopyTo_AnyDevice");
        if (copyLabel != null)
            copyLabel.text = LocalizationDB.Dynamic("다른 기기로 보내기");

        var loadLabel = this.transform.Bind<UILabel>("Btn_Detail_LoadTo_AnyDevice/Label_Detail_LoadTo_AnyDevice");
        if (loadLabel != null)
            loadLabel.text = LocalizationDB.Dynamic("다른 기기에서 가져오기");
    }
}
