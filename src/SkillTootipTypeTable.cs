/*
 * Shows noMiss when alwaysHit is set, noCritical when criticalHappen is false, and noAnimal when
 * PlayerTarget is set.
 */
using UnityEngine;

public class SkillTootipTypeTable : MonoBehaviour
{
    public GameObject noMiss;
    public GameObject noCritical;
    public GameObject noAnimal;
    public UITable table;

    public void SetTypes(SkillData skillData)
    {
        noMiss.SetActive(skillData.alwaysHit);
        noCritical.SetActive(!skillData.criticalHappen);
        noAnimal.SetActive(skillData.PlayerTarget);

    }

    public void Reposition()
    {
        this.table.Reposition();
    }

    public bool SelectObject()
    {
        // Returns true when the UI camera's selected object is any one of the three markers.
        if (UICamera.selectedObject == this.noMiss || UICamera.selectedObject == this.noCritical || UICamera.selectedObject == this.noAnimal)
        {
            return true;
        }

        return false;
    }
}
