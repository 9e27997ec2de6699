/*
 * A widget hidden at alpha 0 on Awake; GoToMoneyTerm has an empty body.
 */
using UnityEngine;

public class DmmLabel : UIWidget
{
    protected override void Awake()
    {
        base.Awake();
        this.alpha = 0f;
    }
    public void GoToMoneyTerm()
    {
    }
}
