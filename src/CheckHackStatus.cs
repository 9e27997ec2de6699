/*
 * Drives two Animators through one shared Dead flag. SetDeadStatus only stores the flag, and
 * CheckDead later pushes it to both animators and then either ends the game as a loss or asks the
 * in-game socket to clear all pass codes.
 */
using UnityEngine;

public class CheckHackStatus : MonoBehaviour
{
    Animator HackCam;
    Animator HackObj;
    Transform ThisTransform;
    bool DeadStatus = false;

    void Awake()
    {
        ThisTransform = this.transform;
        HackCam = ThisTransform.GetComponent<Animator>();
        // A child named Hacking that carries an Animator must exist when Awake runs.
        HackObj = ThisTransform.Find("Hacking").GetComponent<Animator>();
    }

    void CheckDead()
    {
        HackCam.SetBool("Dead", DeadStatus);
        HackObj.SetBool("Dead", DeadStatus);

        // A true flag resets the mode to PLAYING before the game-over panel reports the loss.
        if (DeadStatus)
        {
            GlobalData.ModeStatus = GameMode.PLAYING;
            Ingame_Panel<GameOverEffect>.inst.GameLose();
        }
        else if (Ingame_Socket.Instance != null)
        {         
            Ingame_Socket.Instance.AllKillPassCode();
        }
    }

    public void SetDeadStatus(bool flag)
    {
        DeadStatus = flag;
    }

    void PasscodeEnter()
    {
        GlobalData.ModeStatus = GameMode.PLAYING;
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.DestroyHackScene(true);
        }


    }

    // Hacking.cs에서 코드가 일치하지 않음 or Passcode 대기시간 초과시 혹은~ 실패시 불림
    public void HideHackingAnimation()
    {
        ArchLogger.Debug("[OnClick] Cancel hackin animation");

        // 스톱하고 나서 바로 꺼야 끝까지 재생되지 않는 단점이 딜레이 없애서
        HackCam.StopPlayback();
        HackObj.StopPlayback();
        this.gameObject.SetActive(false);
    }
    
}
