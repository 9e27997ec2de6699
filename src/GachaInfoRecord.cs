/*
 * Fills one row of three child labels with gacha odds, either for a grade through SetCategory or
 * for a single goods item through SetGoods. The labels are found by child name when first needed.
 */
using UnityEngine;
using BlackSurvival.Model;

public class GachaInfoRecord : MonoBehaviour
{
    private UILabel categoryLabel = null;
    private UILabel nameLabel = null;
    private UILabel percentLebel = null;

    private void Init ()
    {
        // Init runs on every Set call, but each label is looked up only while its field is still
        // null.
        if (this.categoryLabel == null)
            this.categoryLabel = GameUtil.Bind<UILabel>(this.transform, "GoodsType"); 

        if (this.nameLabel == null)
            this.nameLabel = GameUtil.Bind<UILabel> (this.transform, "Name"); 

        if (this.percentLebel == null)
            this.percentLebel = GameUtil.Bind<UILabel> (this.transform, "Percent");
    }

    public void SetCategory (RouletteGoodsGradeData grade, double percent, string credit)
    {
        this.Init ();

        Color32 color = grade.GetLabelColor();
        this.nameLabel.color = color;
		this.percentLebel.color = color;

		this.categoryLabel.text = grade.GetGradeName ();
		// percent is a fraction: 0.1234 gives RoundToInt(1234) * 0.01 = 12.34, shown as "12.34%".
		// In this method the percent goes to nameLabel and the credit text to percentLebel.
		this.nameLabel.text = string.Format ("{0}%", Mathf.RoundToInt((float)percent * 10000) * 0.01f);
		this.percentLebel.text = credit;
    }

    public void SetGoods(RouletteGoods rouletteGoods, double percent)
    {
        this.Init();

        Color32 color = rouletteGoods.rouletteGoodsGrade.GetLabelColor();
        // Unlike SetCategory, this method also colors categoryLabel by grade.
        this.categoryLabel.color = color;
        this.nameLabel.color = color;
		this.percentLebel.color = color;

        this.categoryLabel.text = rouletteGoods.goodsType.GetName();
        this.nameLabel.text = rouletteGoods.GetName();
		this.percentLebel.text = string.Format("{0}%", Mathf.RoundToInt((float)percent * 10000) * 0.01f);
    }
}
