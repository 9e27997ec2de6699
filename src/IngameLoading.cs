/*
 * Loading overlay panel: opening it shows the back shade and restarts the spinner's alpha tween
 * from its beginning, and closing hides both. Awake caches the tween and starts the panel hidden.
 */
using UnityEngine;

public class IngameLoading : Ingame_Panel<IngameLoading>
{
	public GameObject backShade;
	public GameObject spinner;
	public TweenAlpha spinnerTween;

    protected override void _Awake()
    {
        this.SetOption(Options.OpenableAfterEndGame);

		// This replaces any tween assigned in the inspector with the spinner's own TweenAlpha, so
		// the spinner object must carry one.
		this.spinnerTween = this.spinner.GetComponent<TweenAlpha>();
		activeOff();
    }

	protected override void OnOpen()
	{
		this.activeOn();
	}

	protected override void OnClose()
	{
		this.activeOff();
	}

	private void activeOn()
	{
		this.spinnerTween.ResetToBeginning();
		this.spinnerTween.PlayForward();
		this.backShade.SetActive(true);
		this.spinner.SetActive(true);
	}

	private void activeOff()
	{
		this.backShade.SetActive(false);
		this.spinner.SetActive(false);
	}
}
