/*
 * Drives a player from on-screen joysticks and the K and L keys. Each frame, Update counts down
 * the action timers, starts a punch, kick or shot when no other action runs, then turns and moves
 * the character along the stick. Start must find an object named GameController. Death halts
 * Update through alive, and ResetGame restores play.
 */
using UnityEngine;

//구조체나 클래스 등 데이터 덩어리를 정의할 때 Serializable을 붙여서, 인스펙터에서 설정 가능하게 만든다. 
[System.Serializable]

public class PlayerControl : MonoBehaviour
{
    public float moveSpeed = 5.0f;
    public float punchTime = 0;
    public float kickTime = 0;
    public float shootTime = 0;
    public float bulletTime = 0;

    private GameController gameController;
    public Transform bulletPrefab;

    public AudioClip shotSound;
    public AudioClip punchSound;
    public AudioClip kickSound;

    public Transform kickEffect;
    public bool hasGun = false;
    public Transform punchEffect;

    public Joystick moveJoystick;
    public Joystick punchPad;
    public Joystick kickPad;

    public CharacterController controller;
    public float actionTime = 0;
    public float turnSmoothing = 15f;
    public float speedDampTime = 1f;

    public bool alive = true;


    // Use this for initialization
    public virtual void Start()
        {
            punchTime = 0;
            kickTime = 0;
            // Start throws if no object named GameController exists, and Update reads gameState
            // from it every frame.
            gameController = GameObject.Find("GameController").GetComponent(typeof(GameController)) as GameController;
            controller = (CharacterController) GetComponent(typeof(CharacterController));
            alive = true;
        }
	
        // Update is called once per frame
    public virtual void Update()
        {
            // Game over only disables the three joysticks; the rest of Update still runs while
            // alive is true.
            if (gameController.gameState == "gameover")
            {
            moveJoystick.active = false;
            punchPad.active = false;
            kickPad.active = false;
            }

            if (!alive)
            {
                return;

            }

            if (shootTime > 0) shootTime -= Time.deltaTime;
            if (punchTime > 0) {
                punchTime -= Time.deltaTime;
            // The punch timer starts at 1. Once it falls to 0.1 or below, a punch effect spawns
            // 1.8 units up on every frame until the timer ends.
            if (punchTime <= 0.1f)
                {
                Instantiate(punchEffect, transform.position + Vector3.up*1.8f, transform.rotation);
                }
                }
            if (kickTime > 0) kickTime -= Time.deltaTime;
            if (actionTime > 0) actionTime -= Time.deltaTime;

            // A punch or kick sets actionTime to 2.5, which blocks all new attacks for 2.5
            // seconds. A shot does not set it.
            if (actionTime <= 0)
            {
                if (Input.GetKeyDown("k") || ((Joystick) punchPad.GetComponent(typeof(Joystick))).tapCount > 0)
                {
                    // Without the gun this punches. With the gun it shoots, and a shot only sets
                    // shootTime to 0.2 s, so shots can repeat quickly.
                    if (shootTime <= 0 && kickTime <= 0 && punchTime <= 0)
                        if (!hasGun)
                        {
                        transform.GetComponent<Animator>().SetBool("Punch",true);
                            punchTime = 1;
                            AudioSource.PlayClipAtPoint(punchSound, transform.position);
                        actionTime = 2.5f;
                        }
                        else
                        {
                            if (shootTime <= 0)
                            {
                            animation.Play("player_melees_shoot");
                                shootTime = 0.2f;
                                Instantiate(bulletPrefab, transform.position ,transform.rotation);
                                AudioSource.PlayClipAtPoint(shotSound, transform.position);
                            }
                        }

                }

                if (Input.GetKeyDown("l")||((Joystick) kickPad.GetComponent(typeof(Joystick))).tapCount > 0)
                {
                if (shootTime <= 0 && kickTime <= 0 && punchTime <= 0)
                {
                    animation.Play("player_melees_attack");
                    kickTime = 1;
                    
                    AudioSource.PlayClipAtPoint(kickSound, transform.position);
                    Instantiate(kickEffect, transform.position , transform.rotation);
                    actionTime = 2.5f;
                }

                }
            }

        // Both stick axes are negated, so the character faces opposite the stick's raw position.
        float axisY = -moveJoystick.position.y;
        float axisX = -moveJoystick.position.x;  
            
        if (axisX != 0 || axisY != 0)
        {
            Rotating(axisX, axisY);
            // Movement follows the current facing, which lags the stick while Rotating turns. The
            // speed is a fixed 3.5 units per second, and SimpleMove adds gravity.
            controller.SimpleMove(transform.TransformDirection(Vector3.forward) * 3.5f);
            if(!animation.IsPlaying("player_melees_attack"))
            animation.CrossFade("player_melees_run");
        }
            else
            {
                if(!animation.IsPlaying("player_melees_attack"))
                animation.CrossFade("player_melees_stand01");
            }

        }
    public virtual void Rotating(float horizontal,float vertical){
        // Rotating is only called with a nonzero direction, so LookRotation gets a usable vector.
        Vector3 targetDirection = new Vector3(horizontal, 0f, vertical);

        Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);


        // The factor turnSmoothing times deltaTime, for example 15 × 0.0167 ≈ 0.25 at 60 fps,
        // closes about a quarter of the remaining angle each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSmoothing * Time.deltaTime);



    }

    public virtual void OnTriggerEnter(Collider other)
    {

        // Every trigger contact, whatever the object, is passed on as a picked-up item.
        gameController.PickedUpItem(other.transform);


         
    }

    public virtual void Death(){

        animation.Play("player_melees_death");
        Debug.Log("dead");
        // Clearing alive makes Update return early, which freezes the timers, input and movement.
        alive = false;
    }

    public virtual void ResetGame(){
        punchTime = 0;
        kickTime = 0;
        animation.Play("player_melees_stand01");
       moveJoystick.active = true;
       punchPad.active = true;
       kickPad.active = true;
        // Resetting takes away the gun and re-enables the joysticks that were disabled at game
        // over.
        hasGun = false;
        alive = true;
    }

}
