/*
 * Scenario version of the game context: it goes through GameContext's parameterless constructor,
 * so it sets mode 1 and builds every container itself before resetting all fields to Normal. Its
 * SetFieldInfo writes a field's status directly and ignores unknown types.
 */
using System.Collections.Generic;

using BlackSurvival.Model;

public class ScenarioGameContext : GameContext
{
    public Stack<ActionResult> actionResultStack;

    public ScenarioGameContext(IngameEventManager eventManager)
    {
        this.mode = 1;
        this.eventManager = eventManager;
        this.allEnemyInfos = new AllEnemyInfomation();
        this.fieldInfomation = new FieldInfomation();
        this.restrictedFieldTypes = new List<int>();
        this.reservedRestrictFieldTypes = new List<int>();

        this.ResetFieldInformation();

        this.actionResultStack = new Stack<ActionResult>();
    }

    public override void SetFieldInfo(int type, FieldStatus  status)
    {
        if(fieldInfomation.fieldInfos.ContainsKey(type))
        {
            fieldInfomation.fieldInfos[type].status = status;
        }
    }
}
