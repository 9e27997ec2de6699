/*
 * Hands the web resource download to WebResourceUpdater, shows its progress on the title screen,
 * and resets the updater's check before finishing.
 */
using UnityEngine;

public class GameInitializeEntry_WebResource : GameInitializeEntryBase
{
  public GameInitializeEntry_WebResource()
  {

  }

  public override void Start()
  {
    SingletonMonoBehaviour<WebResourceUpdater>.Instance.UpdateResource(Finish, UpdateProgress);
  }
 
  public void Finish()
  {
    SingletonMonoBehaviour<WebResourceUpdater>.Instance.UpdateCheckReset();
    Done();
  }

  public void UpdateProgress(float value)
  {
    // The value is a fraction: 0.456 shows as 46% and sets progress to 0.456 × MAX_PROGRESS.
    progress.SetSubTitle(string.Format("Download Web Resources ({0}%)", Mathf.RoundToInt(value*100f)));
    progress.SetProgressValue(value * SceneTitle.MAX_PROGRESS);
  }
}
