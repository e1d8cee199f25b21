/*
 * Moves the player through a short climb between two points. ClimbStart acts only when the player
 * stands within 0.15 units of either point: it tells the trigger object to start climbing, snaps
 * the player to the nearer point and plays an up or down climb animation. After a fixed delay,
 * EndClimb moves the player by however far the Bip003 bone travelled, returns to idle and tells
 * the same object to end climbing.
 */
using UnityEngine;

public class ClimbPoint : MonoBehaviour {
    public GameObject upPoint;
    public GameObject downPoint;
    GameObject playerObj;
    bool goDown;
    GameObject targetObj;
    GameObject master;
    Vector3 iniPosition;
    Vector3 iniCenterPosition;   //当前质心位置
    Animator playerAnim;
    float aniTimes = 0;
    void Start()
    {

    }


    //m 触发器所在的物体
    public void ClimbStart(GameObject m)
    {
        if (playerObj == null)
            playerObj = GameObject.Find("playerObj");

   
        // Either point qualifies, so one trigger serves both climbing up and climbing down.
        if((Vector3.Distance(upPoint.transform.position, playerObj.transform.position) <0.15f )||
            (Vector3.Distance(downPoint.transform.position, playerObj.transform.position) <0.15f))
        {


            master = m;
            master.SendMessage("StartClimb");    //防止摄像头控制角度

            playerAnim = playerObj.GetComponent<Animator>();

            iniPosition = playerObj.transform.position;
            iniCenterPosition = playerObj.transform.Find("Bip003").position;

            playerObj.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);

            goDown = false;
            targetObj = upPoint;

            float distUp = Mathf.Abs(playerObj.transform.position.y - upPoint.transform.position.y);
            float distDown = Mathf.Abs(playerObj.transform.position.y - downPoint.transform.position.y);

            // The point closer in height is where the climb starts, so standing near the top means
            // climbing down.
            if (distUp < distDown)
            {
                goDown = true;
                targetObj = downPoint;
            }

            


            if (goDown == false)  //向上
            {
                playerObj.GetComponent<Animator>().Play("climbUpShort");
                playerObj.transform.position = downPoint.transform.position;
                // EndClimb reads the bone position when this delay ends.
                Invoke("EndClimb", 2.4f);
            }
            else   //向下
            {

                playerObj.GetComponent<Animator>().Play("climbDownShort");
                playerObj.transform.position = upPoint.transform.position;
                Invoke("EndClimb", 2.0f);
            }
        }

      
      
    }
    void EndClimb()
    {
        // The bone's offset from its starting position is applied to the player's starting
        // position. For example, if the bone rose 1.5 units, the player ends 1.5 units above
        // iniPosition.
        playerObj.transform.position = iniPosition + (playerObj.transform.Find("Bip003").position - iniCenterPosition);
        playerAnim.Play("idle");
        master.SendMessage("EndClimb");          //重新启动摄像头
    }
	
}
