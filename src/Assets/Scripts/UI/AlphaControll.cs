/*
 * Slides a UI element 100 units left while fading its CanvasGroup out, or back to its starting
 * position while fading in. Each frame eases both the alpha and the position toward their goals.
 */
using UnityEngine;

public class AlphaControll : MonoBehaviour
{
  public CanvasGroup cg;
  private float goalAlpha;
  private bool going;
  private bool moving;
  private Vector2 leftDes;
  private Vector2 iniPos;
  private RectTransform rec;

  private void Start()
  {
    this.iniPos = this.GetComponent<RectTransform>().anchoredPosition;
    this.leftDes = this.iniPos + new Vector2(-100f, 0.0f);
    this.rec = this.GetComponent<RectTransform>();
  }

  private void Update()
  {
    if (this.going)
    {
      // Each frame closes 20% of the remaining alpha gap and snaps within 0.02. For example, from
      // 0 toward 1 the alpha goes 0.2, then 0.36, then 0.488.
      if (Mathf.Abs(this.cg.alpha - this.goalAlpha) > 0.02f)
      {
        this.cg.alpha += (this.goalAlpha - this.cg.alpha) * 0.2f;
      }
      else
      {
        this.going = false;
        this.cg.alpha = this.goalAlpha;
      }
    }
    if (!this.moving)
      return;
    // Only x is tested against the 2-unit snap threshold, while each step moves 40% of the full
    // vector gap.
    if (Mathf.Abs(this.rec.anchoredPosition.x - this.leftDes.x) > 2f)
      this.rec.anchoredPosition += (this.leftDes - this.rec.anchoredPosition) * 0.4f;
    else
    {
      this.moving = false;
      this.rec.anchoredPosition = this.leftDes;
    }
  }

  public void SetLeft()
  {
    this.moving = true;
    this.leftDes = this.iniPos + new Vector2(-100f, 0.0f);
    this.going = true;
    this.goalAlpha = 0.0f;
  }

  /// <summary>
  /// leftDes doubles as the general destination, and here it is the initial position.
  /// </summary>
  public void SetRight()
  {
    this.moving = true;
    this.leftDes = this.iniPos;
    this.going = true;
    this.goalAlpha = 1f;
  }
}
