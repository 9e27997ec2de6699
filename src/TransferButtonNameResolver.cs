using UnityEngine;

public class TransferButtonNameResolver : MonoBehaviour
{
    private void Awake()
    {
        var label = this.transform.Bind<UILabel>("Btn_Detail_CopyTo_AnyDevice/Label_Detail_CopyTo_AnyDevice");
        if (label != null)
            label.text = LocalizationDB.Dynamic("다른 기기로 보내기");

        var label2 = this.transform.Bind<UILabel>("Btn_Detail_LoadTo_AnyDevice/Label_Detail_LoadTo_AnyDevice");
        if (label2 != null)
            label2.text = LocalizationDB.Dynamic("다른 기기에서 가져오기");
    }
}
