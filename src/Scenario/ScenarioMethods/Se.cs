using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
    class Se : ScenarioMethod
    {
        public Se()
        {
        }

        // method id
        public override string GetID()
        {
            return "se";
        }

        // blocking method flag
        protected override bool IsBlockMethod()
        {
            return true;
        }

        // to create and setup your context 
        public override void Start(JobContext context)
        {
            SoundManager.Instance.GetFx().PlaySoundFX((SoundFXType)System.Enum.Parse(typeof(SoundFXType), context.GetValue("src")));
        }

        // call context for each frame
        public override bool Update(JobContext context)
        {
            return true;
        }
    }
}
