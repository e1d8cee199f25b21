/*
 * Spawns at most one philia character when the scene starts, then removes this spawner object. The
 * dollRoom field selects the branch: false reads switch 427 and loads a Character/philia prefab,
 * and true reads switch 428 and loads a Character/philia2_ prefab. A random roll chooses the
 * prefab suffix, the philiaPoint_ object whose position is used, and a fixed yaw. The spawned
 * object is renamed "philia" in place of Unity's "(Clone)" name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhiliaMaker : MonoBehaviour {
    private DataSet dataSet;

    public bool dollRoom;
    // Use this for initialization
    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
        // If neither switch is set, nothing spawns and the spawner destroys itself. If only the
        // other branch's switch is set, the else branch also spawns nothing but still reaches the
        // Destroy below.
        if (!dataSet.switchList[427] && !dataSet.switchList[428])
        {
            Destroy(gameObject);
        }
        else
        {
            if (!dollRoom)
            {
                if (dataSet.switchList[427])
                {
                    // Random.Range with int arguments excludes the upper bound, so tmpNum is 0 to
                    // 4.
                    int tmpNum = Random.Range(0, 5);
                    float tmpAngle = 0;
                    switch (tmpNum)
                    {
                        case 0:
                            tmpAngle = 180;
                            break;
                        case 1:
                            tmpAngle = 0;
                            break;
                        case 2:
                            tmpAngle = 180;
                            break;
                        case 3:
                            tmpAngle = 0;
                            break;
                        case 4:
                            // Roll 4 is remapped to 3, so point 3 and prefab philia7 come up on
                            // two rolls out of five, while points 0 to 2 each come up one in five.
                            // This branch never uses philiaPoint_4.
                            tmpNum = 3;
                            tmpAngle = 0;
                            break;
                    }
                    // The prefab index is offset by 4: roll 0 loads Character/philia4 and roll 3
                    // loads philia7. Resources.Load returns Object, so the as cast is needed to
                    // get a GameObject.
                    GameObject tmpPhilia = Instantiate(Resources.Load("Character/philia" + (4 + tmpNum)), GameObject.Find("philiaPoint_" + tmpNum).transform.position, Quaternion.Euler(0, tmpAngle, 0)) as GameObject;
                    tmpPhilia.name = "philia";
                }
            }
            else
            {
                if (dataSet.switchList[428])
                {
                    // Here all five rolls are used directly, with no remapping. For example, roll
                    // 3 loads philia2_3 at philiaPoint_3 facing yaw 135.
                    int tmpNum = Random.Range(0, 5);
                    float tmpAngle = 0;
                    switch (tmpNum)
                    {
                        case 0:
                            tmpAngle = 270;
                            break;
                        case 1:
                            tmpAngle = 0;
                            break;
                        case 2:
                            tmpAngle = 270;
                            break;
                        case 3:
                            tmpAngle = 135;
                            break;
                        case 4:
                            tmpAngle = 315;
                            break;
                    }
                    GameObject tmpPhilia = Instantiate(Resources.Load("Character/philia2_" + tmpNum), GameObject.Find("philiaPoint_" + tmpNum).transform.position, Quaternion.Euler(0, tmpAngle, 0)) as GameObject;
                    tmpPhilia.name = "philia";
                }
            }
            // Reached whether or not a philia was spawned, so the spawner does not outlive its
            // Start.
            Destroy(gameObject);
        }
    }
}
