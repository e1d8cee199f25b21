/*
 * Forwards DoEvent to TARGET by sending it the method name held in function.
 */
using UnityEngine;

public class AnimationSubEventer : MonoBehaviour
{
  public GameObject TARGET;
  public string function;

  private void DoEvent()
  {
    this.TARGET.SendMessage(this.function);
  }
}
