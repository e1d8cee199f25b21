/*
 * Runs a one-time trial in which the player is walked onto this spot and drained by a red light
 * until a fill counter reaches its goal. Trigger entry locks control and sends the player's
 * NavMeshAgent here. CheckMove resends the destination, and CheckMove2 turns on polling in Update,
 * which plays the circle animation and schedules StartLighting once the remaining distance reaches
 * zero. While damaging is set, each stay callback from the eventChecker object adds power to
 * nowFill and takes the same amount from HP, then from MP. Reaching goal leads through EndEffect,
 * EndCircle and SetEnd to success, while running out of both leads to Fail. Either outcome sends
 * StartEventDirectly to the EndTest object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolarPill : MonoBehaviour
{
    Player player;
    DataSet dataSet;
    public Animator anim;

    private GameObject effect;

    /// <summary>
    /// This amount goes into nowFill and comes out of HP or MP on each stay callback. With goal
    /// 1000 that is 250 callbacks; since OnTriggerStay runs per physics step, at 50 steps per
    /// second that takes 5 s.
    /// </summary>
    private int power = 4;
    private int goal = 1000;

    private bool starting;

    private int nowFill;

    private bool damaging;

    private bool talk1;
    private bool talk2;
    // Use this for initialization
    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
    }

    private bool movingChecking;
    // Update is called once per frame
    void Update()
    {
        if (movingChecking)
        {
            // Polling starts only after CheckMove2, 0.4 s after entry, so this check never runs
            // straight after the first SetDestination.
            if (player.nav.remainingDistance == 0)
            {
                // On arrival the player is turned to yaw 90, facing world +X.
                dataSet.playerObj.transform.rotation = Quaternion.Euler(0, 90, 0);
                anim.Play("circleOn");
                dataSet.PlaySound("magic_3");
                // Measured from arrival, the explosion sound plays at 2.4 s and the light and
                // damage start at 3.3 s.
                Invoke("PlaySound", 2.4f);
                Invoke("StartLighting", 3.3f);
                movingChecking = false;
            }
        }
    }

    void PlaySound()
    {
        dataSet.PlaySound("explosion_5");
    }

    void StartLighting()
    {
        damaging = true;
        dataSet.eo.ShakeCamera(1, 13);
        effect = Instantiate(Resources.Load("Effect/redLight") as GameObject, transform.position, Quaternion.identity);
    }

    void OnTriggerStay(Collider hit)
    {
        if (damaging)
        {
            if (hit.gameObject.name == "eventChecker")
            {
                nowFill += power;

                if (nowFill < goal)
                {
                    // HP is drained before MP. The check happens before subtracting, so HP can end
                    // below zero by up to power minus 1; for example, 2 becomes -2. The talk1 and
                    // talk2 flags make each line show only once.
                    if (dataSet.hp[0] > 0)
                    {
                        if (!talk1)
                        {
                            player.Animate("idle_battle", 0.1f);
                            dataSet.ui.ShowMiniTalk(player.head, 3341, 2);
                            talk1 = true;
                        }
                        dataSet.hp[0] -= power;
                    }
                    else
                    {
                        if (dataSet.mp[0] > 0)
                        {
                            if (!talk2)
                            {
                                PlaySound();
                                dataSet.eo.ShakeCamera(1, 6);
                                dataSet.ui.ShowMiniTalk(player.head, 3342, 2);
                                talk2 = true;
                            }
                            dataSet.mp[0] -= power;
                        }
                        else
                        {
                            // Once HP and MP are both used up, damage stops and Fail runs 2 s
                            // later; nowFill has still advanced on this call.
                            dataSet.ui.ShowMiniTalk(player.head, 3343, 2);
                            damaging = false;
                            Invoke("Fail", 2);
                        }
                    }
                }
                else
                {
                    // Reaching goal (1000 / 4 = 250 calls) stops the damage and leaves whatever HP
                    // and MP remain.
                    damaging = false;
                    Invoke("EndEffect", 1f);
                }

                dataSet.ui.playUI.SetHpBar();
            }
        }
    }

    void EndEffect()
    {
        Instantiate(Resources.Load("Effect/powerUP") as GameObject, player.gameObject.transform.position, Quaternion.identity);
        // Setting emission to zero stops new particles while existing ones play out, instead of
        // removing the light at once.
        effect.transform.Find("e1").GetComponent<ParticleSystem>().emissionRate = 0;
        effect.transform.Find("e2").GetComponent<ParticleSystem>().emissionRate = 0;
        effect.transform.Find("e3").GetComponent<ParticleSystem>().emissionRate = 0;
        Invoke("EndCircle", 2);
    }

    void EndCircle()
    {
        anim.Play("circleOff");
        
        Invoke("SetEnd", 2);
    }

    void SetEnd()
    {
        dataSet.ui.playUI.SetHpBar();
        // Success sets switch 213, grants the magic m#innc7normal, and also sets switch 212 when
        // at least one armedak item is held.
        dataSet.switchList[213] = true;
        dataSet.AddMagic("m#innc7normal", 1);
        dataSet.instNewMagicString = "m#innc7normal";
        if (dataSet.CountItem("armedak") > 0)
        {
            dataSet.switchList[212] = true;
        }

        dataSet.ui.playUI.noControl = false;
        GameObject.Find("EndTest").SendMessage("StartEventDirectly");
    }

    void Fail()
    {
        dataSet.ui.playUI.noControl = false;
        // Failure leaves the player at 1 HP and sets switch 211 instead of 213.
        dataSet.hp[0] = 1;
        dataSet.ui.playUI.SetHpBar();
        Instantiate(Resources.Load("Effect/redLightEnd") as GameObject, transform.position, Quaternion.identity);
        effect.transform.Find("e1").GetComponent<ParticleSystem>().emissionRate = 0;
        effect.transform.Find("e2").GetComponent<ParticleSystem>().emissionRate = 0;
        effect.transform.Find("e3").GetComponent<ParticleSystem>().emissionRate = 0;
        dataSet.switchList[211] = true;
        dataSet.PlaySound("jump");
        GameObject.Find("EndTest").SendMessage("StartEventDirectly");
        Invoke("DestroyEffect", 1);
    }

    void DestroyEffect()
    {
        Destroy(effect);
    }
    
    void OnTriggerEnter(Collider hit)
    {
        // This class only ever sets starting to true, so the trial runs at most once per instance.
        if (!starting)
        {
            if (hit.gameObject.name == "eventChecker")
            {
                nowFill = 0;
                player = dataSet.playerObj.GetComponent<Player>();
                dataSet.ui.playUI.noControl = true;
                player.nav.SetDestination(transform.position);
                dataSet.ui.playUI.fieldMenuButton.GetComponent<Button>().interactable = false;

                starting = true;
                Invoke("CheckMove", 0.2f);
            }
        }
    }

    void CheckMove()
    {
        // The destination is sent a second time 0.2 s after entry, before polling begins.
        player.nav.SetDestination(transform.position);
        Invoke("CheckMove2", 0.2f);
    }
    
    void CheckMove2()
    {
        movingChecking = true;
    }
}
