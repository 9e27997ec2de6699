/*
 * Plays the matching-start Live2D animation with a sound effect, taking its render order from the
 * sorting group and using back-to-front sorting. FinishAnim fades the panel out and deactivates it
 * when the reverse tween ends.
 */
using Live2D.Cubism.Rendering;
using Live2D.Cubism.Rendering.Masking;
using UnityEngine;
using UnityEngine.Rendering;


public class MatchingAnimaton : MonoBehaviour
{
    public GameObject animPanel;
    public SortingGroup sortingGroup;

    private Animator animator;

    private CubismRenderController rc;
    private TweenAlpha tween;

    private const string ANIMATION_START = "StartAnim";
    private void Awake()
    {
        animator = GetComponent<Animator>();
        rc = GetComponent<CubismRenderController>();
        tween = animPanel.GetComponent<TweenAlpha>();
    }

    public void StartAnim()
    {
        animator.Play(ANIMATION_START);
        rc.SortingOrder = sortingGroup.sortingOrder;
        rc.SortingMode = CubismSortingMode.BackToFrontOrder;

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.MATCHING_ICON);
    }

    public void FinishAnim()
    {
        tween.SetOnFinished(() => { animPanel.SetActive(false); });
        tween.PlayReverse();
    }

    private void OnDestroy()
    {
        // When a render controller was found in Awake, the mask controller's render texture is
        // released on destroy.
        if (rc != null)
        {
            CubismMaskController mask = GetComponent<CubismMaskController>();
            mask.MaskTexture.DeleteRenderTexture();
        }
    }
}
