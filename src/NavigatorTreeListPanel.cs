using System.Collections;
using UnityEngine;

public class NavigatorTreeListPanel : MonoBehaviour
{
    public NavigatorTreeEntries materialList;

    public GameObject listObject;

    private Status status = Status.Closed;
    private enum Status
    {
        None,
        Closed,
        Closing,
        Opened,
    }
    private void Awake()
    {

    }

    /// <summary>
    /// 재료트리 갱신.
    /// </summary>
    /// <param name="recipe"></param>
    public void UpdateMaterials(NavigatorTreeRecipe recipe)
    {
        materialList.UpdateMaterials(recipe);
    }

    /// <summary>
    /// 재료트리 갱신시 갱신트리거.
    /// </summary>
    public void UpdateCurrentMap()
    {
        materialList.UpdateCurrentMap();
    }

    /// <summary>
    /// 재료트리 열기.
    /// </summary>
    public void Open()
    {
        if (!IsOpenable())
        {
            return;
        }

        materialList.gameObject.SetActive(true);
        StartCoroutine(WaitingFade(status));        
    }


    /// <summary>
    /// 팝업 열림 과정 중 fading인지 확인.
    /// </summary>
    /// <returns></returns>
    private bool IsFading()
    {
        if (listObject.GetComponent<FadeControl>() && listObject.GetComponent<FadeControl>().IsFading)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 열림여부 반환.
    /// </summary>
    /// <returns></returns>
    public bool IsOpened()
    {
        if (status == Status.Opened)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 강제로 오픈.
    /// </summary>
    public void OpenForced()
    {
        materialList.gameObject.SetActive(true);
        StartCoroutine(WaitingFade(status));
    }

    /// <summary>
    /// 오픈중 닫기가 들어오면 처리.
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    IEnumerator WaitingFade(Status status)
    {
        while(this.status == Status.Closing)
        {
            yield return null;
        }

        this.status = Status.Opened;

        if (listObject.GetComponent<FadeControl>().IsFading)
        {
            while(listObject.GetComponent<FadeControl>().IsFading)
            {
                yield return null;
            }
            listObject.SetActive(true);
        }

    }

    /// <summary>
    /// 재료트리 닫기.
    /// </summary>
    public void Close()
    {
        if (status != Status.Closed)
        {
            StartCoroutine(WaitClose());            
        }
    }

    /// <summary>
    /// 오픈 중 닫기 처리
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitClose()
    {
        status = Status.Closing;

        while (listObject.GetComponent<FadeControl>().IsFading)
        {
            yield return null;
        }

        // Fade 가 완전히 끝나자마자 빠르게 쥑임. 가급적 이쪽으로 쥑이지 않게.
        listObject.GetComponent<FadeControl>().FadeOut(() =>
        {
            listObject.GetComponent<FadeControl>().DeActivePopUp();
            status = Status.Closed;
        });
    }

    /// <summary>
    /// 열기가능여부.
    /// </summary>
    /// <returns></returns>
    private bool IsOpenable()
    {
        if (listObject.GetComponent<FadeControl>().isFading)
        {
            return false;
        }

        if (status != Status.Closed)
        {
            return false;
        }

        return true;
    }
}
