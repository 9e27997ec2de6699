/*
 * Opens the model's eyes fully each time the object is enabled, and blinktime feeds a random value
 * to the Animator's blinkdelay parameter.
 */
using UnityEngine;
using Live2D.Cubism.Framework;

public class Live2D_Eyeblink : MonoBehaviour
{
  Animator anim;
  CubismEyeBlinkController blink;
  float animspeed;

  void Awake()
  {
    anim = gameObject.GetComponent<Animator>();
    blink = gameObject.GetComponent<CubismEyeBlinkController>();
  }

  void OnEnable()
  {
    blink.EyeOpening = 1f;
  }
  public void blinktime()
  {
    animspeed = Random.Range(0.3f, 0.05f);
    anim.SetFloat("blinkdelay", animspeed);
  }

}
