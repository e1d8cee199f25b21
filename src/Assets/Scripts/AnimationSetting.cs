/*
 * Plays a start animation when the object starts, on the Animator if one is set and otherwise on
 * the legacy Animation. Playback can depend on a DataSet switch. It then applies optional speed
 * overrides to both systems, and PresetAnimation_1 plays preset_1 on whichever components are set.
 */
using UnityEngine;

public class AnimationSetting : MonoBehaviour
{
  public Animator animt;
  public Animation anim;
  public float animatorSpped;
  public float animationSpeed;
  public AnimationClip[] animations;
  public string startAnimationName = string.Empty;
  public string preset_1 = string.Empty;
  public string preset_2 = string.Empty;
  public int startingSwitchNum;

  private void Start()
  {
    if (this.startAnimationName.Length > 0)
    {
      // A positive startingSwitchNum plays the clip only while that switch is on. Zero or below
      // plays it unconditionally.
      if (this.startingSwitchNum > 0)
      {
        if (GameObject.Find("SystemManager").GetComponent<DataSet>().switchList[this.startingSwitchNum])
        {
          if (this.animt != null)
            this.animt.Play(this.startAnimationName);
          else
            this.anim.Play(this.startAnimationName);
        }
      }
      else if (this.animt != null)
        this.animt.Play(this.startAnimationName);
      else if (this.anim != null)
        this.anim.Play(this.startAnimationName);
    }
    // The speed goes to the Animator found by GetComponent, not necessarily animt.
    if (this.animatorSpped > 0.0f)
      this.GetComponent<Animator>().speed = this.animatorSpped;
    if (this.animationSpeed <= 0.0f)
      return;
    // Each clip in animations must exist in anim under the same name.
    for (int index = 0; index < this.animations.Length; ++index)
      this.anim[this.animations[index].name].speed = this.animationSpeed;
  }

  private void PresetAnimation_1()
  {
    if (this.anim != null)
      this.anim.Play(this.preset_1);
    if (this.animt == null)
      return;
    this.animt.Play(this.preset_1);
  }
}
