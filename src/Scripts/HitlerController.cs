/*
 * Runs the player character's game states: the descent into play, the power-up timers, and the
 * outcome of each tagged collision. It sits on the same GameObject as HitlerMovementScript and
 * switches that script on and off. Update moves the character for whichever state flags are set
 * (returning, transitioning, escaping, climbing). Unless paused, Update also counts down the
 * boost, fuel and fart timers and ends each one when it reaches zero. The initiate methods change
 * the shared gameManager's gameSpeed and wall respawn time, and the stop methods undo those
 * changes by the same amounts. A demon, wall or hand hit ends the run unless the inventory holds
 * an item named "Rock"; in that case awaitStone freezes play until a falling stone's collision
 * restores the saved speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitlerController : MonoBehaviour
{

    public Main gameManager;

    private Animator animator;

    public bool transitioningToGameplay;

    public bool climbing;

    public bool escaping;

    public bool taunting;

    public bool inFuelPowerUp;

    public bool inPowerUp;

    public bool inFartPowerUp;

    public bool returningToGame;

    private float climbing_velocity;

    public float climbing_speed = 80f;

    private HitlerMovementScript movementScript;

    public float transitionSpeed = 250.0f;

    public GameObject particleSystem;

    public GameObject powerUpFlame;

    public GameObject powerUpBurst;

    public ParticleSystem explosionParticles;

    public AudioController audioController;

    public WallController leftWall;

    public WallController rightWall;

    public GameObject[] powerUpParticleSystems;

    public GameObject fuelPowerUpFlame;

    public ParticleSystem fuelPowerUpParticles;

    public ParticleSystem fuelPowerUpParticleExplosion;

    public ParticleSystem fartParticles;

    public GameObject fuelPowerUpCollider;

    public float storedGameSpeed;

    private float elapsedBoostPowerUpTime = 0.0f;

    private float elapsedFuelPowerUpTime = 0.0f;

    private float elapsedFartPowerUpTime = 0.0f;

    public bool paused = false;

    public bool temporaryInvincibility = false;

    public PowerUpInventoryController powerUpInventoryController;

    public PowerUpInventory powerUpInventory;

    public TextCueCanvasController textCueCanvasController;

    public CameraController camera;

    public BombColliderScript bombColliderController;

    public Material fireParticle;

    public Material powerUpParticle;

    public Color powerUpColor;

    public Color normalColor;

    private float resumableGameSpeed;

    // Use this for initialization
    void Start()
    {
        // Looks up the manager by the GameObject name "GameManager" at start, replacing any value
        // assigned in the Inspector; the scene needs an object with that exact name and a Main
        // component.
        gameManager = GameObject.Find("GameManager").GetComponent<Main>();

        animator = gameObject.GetComponent<Animator>();

        movementScript = gameObject.GetComponent<HitlerMovementScript>();
    }

    public void ResetPlayer()
    {
        transitioningToGameplay = false;

        climbing = false;

        escaping = false;

        taunting = false;

        // Places the character at the start point high above the play height. Movement stays off
        // until the transition in Update has brought it down below y 11.5.
        transform.position = new Vector3(-0.6f, 807f, -4f);

        gameObject.GetComponent<HitlerMovementScript>().enabled = false;

        gameObject.GetComponent<BoxCollider2D>().enabled = true;

        animator.SetBool("escaping", false);

        animator.SetBool("climbing", false);

        animator.SetTrigger("resetHitler");

        // Ends any active power-up through its own stop method, so the game speed and respawn time
        // changes made when it started are undone before the next run.
        if(inPowerUp)
        {
            stopPowerUp();
        }

        if(inFartPowerUp)
        {
            killFartPowerUp();
        }

        if(inFuelPowerUp)
        {
            killFuelPowerUp();
        }
    }


    // Update is called once per frame
    void Update()
    {

        // Space starts a boost directly, bypassing the inventory. S ends one early, and only while
        // a boost is active.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            initiatePowerUp();
        }

        if(Input.GetKeyDown(KeyCode.S) && inPowerUp)
        {
            stopPowerUp();
        }

        if (returningToGame)
        {
            // MoveTowards lands exactly on the target x, so this equality check succeeds and
            // clears the flag on the frame after the character arrives at -0.6.
            if (transform.position.x == -0.6f)
            {
                returningToGame = false;
            }

            transform.position = Vector3.MoveTowards(transform.position, new Vector3(-0.6f, transform.position.y, transform.position.z), 200f * Time.deltaTime);
        }

        // The descent runs in two speeds. Above y 20.5 it moves at transitionSpeed (250 units/s by
        // default); from 20.5 down to 11.5 it moves at a tenth of that. Starting from y 807, the
        // first leg takes about (807 - 20.5) / 250 ≈ 3.1 s and the last 9 units take about 0.36 s.
        if (transitioningToGameplay)
        {

            // transition Gameplay
            if (transform.position.y > 20.5)
            {
                transform.Translate(Vector3.down * transitionSpeed * Time.deltaTime);
            }
            else if (transform.position.y > 11.5)
            {
                transform.Translate(Vector3.down * transitionSpeed / 10 * Time.deltaTime);
            }
            else
            {
                // Hands control back to the movement script only once the character is at play
                // height. The script then holds it between y 11.5 and 11.7.
                gameObject.GetComponent<HitlerMovementScript>().enabled = true;
                transitioningToGameplay = false;
            }
        }


        // Moves the character straight up at 80 units/s after a game-ending collision.
        if (escaping)
        {
            transform.Translate(Vector3.up * Time.deltaTime * 80);
        }

        // climbing_velocity is set by the hand collisions: positive from a left hand and negative
        // from a right hand. A negative value makes this Translate move the character the other
        // way.
        if (climbing && !escaping)
        {
            transform.Translate(Vector3.left * climbing_velocity * Time.deltaTime);
        }

        // The timers below hold seconds remaining and do not change while paused. Each effect ends
        // on the first unpaused frame after its timer reaches zero or below.
        if(!paused)
        {

            if(inPowerUp)
            {

                if(elapsedBoostPowerUpTime <= 0)
                {
                    stopPowerUp();
                }
                else
                {
                    elapsedBoostPowerUpTime = elapsedBoostPowerUpTime - Time.deltaTime;
                }

            }

            if(inFuelPowerUp)
            {
                if (elapsedFuelPowerUpTime <= 0)
                {
                    killFuelPowerUp();
                }
                else
                {
                    elapsedFuelPowerUpTime = elapsedFuelPowerUpTime - Time.deltaTime;
                }
            }

            if (inFartPowerUp)
            {
                // During the fart effect the character also rises 20 units/s, which comes to
                // roughly 32 units over the 1.6 s timer.
                transform.Translate(Vector3.up * 20f * Time.deltaTime);
                if (elapsedFartPowerUpTime <= 0)
                {
                    killFartPowerUp();
                }
                else
                {
                    elapsedFartPowerUpTime = elapsedFartPowerUpTime - Time.deltaTime;
                }
            }
        }

    }

    public void initiatePowerUp()
    {
        // Ending an active boost before starting another removes its +2 speed and -0.1 respawn
        // changes first. Without that step a restarted boost would stack them, and the single
        // later stop would undo only one set.
        if(inPowerUp)
        {
            stopPowerUp();
        }

        audioController.playBoostSound(true);

        // These changes are balanced by stopPowerUp: respawn time is lowered by 0.1 here and
        // raised by 0.1 there, and game speed goes +2 here and -2 there.
        gameManager.setWallObjectRespawnTime -= 0.1f;

        // The boost lasts 6.5 s of unpaused time before Update calls stopPowerUp.
        elapsedBoostPowerUpTime = 6.5f;

        inPowerUp = true;

        animator.SetTrigger("StartPowerUp");

        powerUpFlame.SetActive(true);

        powerUpBurst.GetComponent<ParticleSystem>().Play();

        audioController.playPowerUpEndSound();

        textCueCanvasController.playAnimation("showBoostText");

        camera.startCameraAnimation("cameraPowerUpShake");

        for (int i = 0; i < powerUpParticleSystems.Length; i++)
        {
            powerUpParticleSystems[i].GetComponent<ParticleSystem>().Play();
        }

        gameManager.gameSpeed = gameManager.gameSpeed + 2;
    }

    /// <summary>
    /// Every caller in this class checks inPowerUp first. Calling this without an active boost
    /// would still take 2 from the game speed and add 0.1 to the respawn time.
    /// </summary>
    public void stopPowerUp()
    {
        inPowerUp = false;

        // Also stops the fart particles, which initiateFartPowerUp replays when it turns a boost
        // into a mega boost.
        fartParticles.Stop();

        gameManager.setWallObjectRespawnTime += 0.1f;

        animator.SetTrigger("KillPowerUp");

        powerUpFlame.SetActive(false);

        audioController.playBoostSound(false);

        powerUpBurst.GetComponent<ParticleSystem>().Play();

        audioController.playPowerUpEndSound();

        for (int i = 0; i < powerUpParticleSystems.Length; i++)
        {
            powerUpParticleSystems[i].GetComponent<ParticleSystem>().Stop();
        }

        gameManager.gameSpeed = gameManager.gameSpeed - 2;
    }

    public void initiateDynamitePowerUp()
    {
        // A bomb used during the fart effect becomes the mega bomb and counts toward its
        // achievement. Otherwise it produces the regular explosion with the fire material.
        if(!inFartPowerUp)
        {
            explosionParticles.GetComponent<ParticleSystemRenderer>().material = fireParticle;

            explosionParticles.Play();

            textCueCanvasController.playAnimation("showBoomText");

            camera.startCameraAnimation("cameraExplosiveShake");

            bombColliderController.startColliderAnimation();

            // Widening happens only while the right wall's xPosition is below 145, so repeated
            // bombs stop expanding the walls and camera once that limit is reached.
            if (rightWall.xPosition < 145)
            {
                leftWall.ExpandWall();
                rightWall.ExpandWall();
                camera.expandCamera(20.0f);

            }

            audioController.playExplosionSound();
        }
        else
        {
            initiateMegaDynamitePowerUp();

            AchievementSynchroniser.Instance.IncrementSlug("bakedbeans-megabomb", 1);
        }

    }

    public void initiateFuelPowerUp()
    {

        // Nothing checks inFuelPowerUp here, so using fuel while it is already active just
        // restarts the 10 s timer and replays the effects.
        elapsedFuelPowerUpTime = 10f;

        inFuelPowerUp = true;

        fuelPowerUpFlame.SetActive(true);

        fuelPowerUpCollider.SetActive(true);

        fuelPowerUpParticles.Play();

        fuelPowerUpParticleExplosion.Play();

        audioController.playBurnSound(true);

        camera.startCameraAnimation("cameraExplosiveShake");

        textCueCanvasController.playAnimation("showFuelText");

    }

    /// <summary>
    /// This is the same sequence as initiatePowerUp but with a 12 s timer and a "Mega Booost" text
    /// cue. It shares the +2 speed and -0.1 respawn changes that stopPowerUp reverses.
    /// </summary>
    public void initiateMegaBoostPowerUp()
    {
        if(inPowerUp)
        {
            stopPowerUp();
        }

        audioController.playBoostSound(true);

        gameManager.setWallObjectRespawnTime -= 0.1f;

        elapsedBoostPowerUpTime = 12f;

        inPowerUp = true;

        animator.SetTrigger("StartPowerUp");

        powerUpFlame.SetActive(true);

        powerUpBurst.GetComponent<ParticleSystem>().Play();

        audioController.playPowerUpEndSound();

        textCueCanvasController.playAnimation("showBoostText", "Mega Booost");

        camera.startCameraAnimation("cameraPowerUpShake");

        for (int i = 0; i < powerUpParticleSystems.Length; i++)
        {
            powerUpParticleSystems[i].GetComponent<ParticleSystem>().Play();
        }

        gameManager.gameSpeed = gameManager.gameSpeed + 2;

    }

    public void initiateMegaDynamitePowerUp()
    {
        // The bomb-boost achievement counts only when the mega bomb fires during an active boost.
        if(inPowerUp)
        {
            AchievementSynchroniser.Instance.IncrementSlug("bomb-boost", 1);
        }

        explosionParticles.GetComponent<ParticleSystemRenderer>().material = powerUpParticle;

        explosionParticles.Play();

        camera.startCameraAnimation("cameraExplosiveShake");

        textCueCanvasController.playAnimation("showBoomText");

        bombColliderController.startColliderAnimation();

        // Uses the same 145 gate as the regular bomb. Instead of widening in steps, it returns
        // both walls to their original positions and the camera to its maximum.
        if (rightWall.xPosition < 145)
        {
            leftWall.ExpandWallToOriginal();
            rightWall.ExpandWallToOriginal();
            camera.resetToMax();
        }

        audioController.playExplosionSound();
    }

    public void initiateMegaFuelPowerUp()
    {
        // The mega version lasts 30 s instead of 10 and shows no text cue.
        elapsedFuelPowerUpTime = 30f;

        inFuelPowerUp = true;

        fuelPowerUpFlame.SetActive(true);

        fuelPowerUpCollider.SetActive(true);

        fuelPowerUpParticles.Play();

        fuelPowerUpParticleExplosion.Play();

        audioController.playBurnSound(true);

        camera.startCameraAnimation("cameraExplosiveShake");
    }

    public void initiateFartPowerUp()
    {
        // When no boost is active, this starts the regular fart: a short upward push and a slower
        // level. During a boost it instead restarts as a mega boost and does not set
        // inFartPowerUp.
        if(!inPowerUp)
        {
            // Rotates the particles 180 degrees about x, pointing the emission the opposite way to
            // the 360-degree orientation used in the mega-boost branch.
            fartParticles.transform.rotation = Quaternion.AngleAxis(180, new Vector3(1, 0, 0));

            gameManager.slowDownLevel();

            audioController.playFartSound();

            elapsedFartPowerUpTime = 1.6f;

            inFartPowerUp = true;

            fartParticles.Play();

            camera.startCameraAnimation("cameraExplosiveShake");

            animator.SetTrigger("fart");



            // The 0.3 reduction applies only at speeds of 3 or more. For example, 3.0 becomes 2.7,
            // and 2.9 is left as is.
            if (gameManager.gameSpeed >= 3)
            {
                gameManager.gameSpeed = gameManager.gameSpeed - 0.3f;
            }

        }
        else
        {
            // The boost must be stopped first so that initiateMegaBoostPowerUp, which checks
            // inPowerUp itself, starts from unboosted speed and respawn values.
            stopPowerUp();
            audioController.playFartSound();
            fartParticles.transform.rotation = Quaternion.AngleAxis(360, new Vector3(1, 0, 0));
            fartParticles.Play();
            initiateMegaBoostPowerUp();

            AchievementSynchroniser.Instance.IncrementSlug("bakedbeans-megaboost", 1);
        }

    }

    public void killFartPowerUp()
    {
        inFartPowerUp = false;

        fartParticles.Stop();
    }

    public void killFuelPowerUp()
    {
        inFuelPowerUp = false;

        fuelPowerUpParticles.Stop();

        fuelPowerUpFlame.SetActive(false);

        fuelPowerUpCollider.SetActive(false);

        audioController.playBurnSound(false);

    }

    public void transitionToGameplay()
    {
        // Starts the descent after a one-second delay. Invoke calls setTransitionTrue by its name
        // as a string, so renaming that method would silently stop the transition.
        Invoke("setTransitionTrue",1);
    }

    public void restartTransitionToGameplay()
    {
        setTransitionTrue();
    }

    void setTransitionTrue()
    {
        transitioningToGameplay = true;
    }

    public void stopBurning()
    {
        animator.SetBool("burning",false);
    }

    public void taunt()
    {
        taunting = true;
        audioController.playHitlerLaughter();
        audioController.playGamePlayMusic(false);
        // Random.Range with int arguments excludes the upper bound, so this picks 0 or 1 and each
        // taunt animation plays half the time.
        if (Random.Range(0, 2) == 0)
        {
            animator.SetTrigger("taunt1");
        } else
        {
            animator.SetTrigger("taunt2");
        }
    }

    public void awaitStone()
    {
        // Spends the extra-life item as soon as the wait for the stone begins.
        powerUpInventoryController.removeExtraLifePowerUp();
        audioController.playSelectionSound();
        animator.SetBool("holdHand", true);
        gameObject.transform.rotation = Quaternion.identity;
        movementScript.enabled = false;
        gameManager.gameSpeed = 0;
        audioController.playGamePlayMusic(false);
        // After 2 s the stone is spawned, and its "rock" collision resumes play. Callers must
        // store resumableGameSpeed before calling, because this sets the speed to 0.
        Invoke("initiateStoneFall", 2);
        gameManager.gameActive = false;
    }

    public void beginClimb()
    {
        climbing = true;
        animator.SetBool("climbing", true);
    }

    public void initiateStoneFall()
    {
        Debug.Log("Stone falling");
        // Spawns the stone 300 units directly above the character's current position.
        gameManager.spawnStone(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 300, gameObject.transform.position.z));
        audioController.playFallingSound(true);

    }

    public void reEnableCollider()
    {
        // Invoked by name 2 s after the stone hit. It ends the window in which hands are smashed
        // instead of stopping the character.
        temporaryInvincibility = false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // The coin's collider is switched off before it goes back to the pool, so it cannot
        // register another hit in the meantime.
        if (coll.gameObject.tag == "goldcoin")
        {
            // collect the coin from the level;
            coll.gameObject.GetComponent<Collider2D>().enabled = false;
            coll.gameObject.DestroyAPS();
            audioController.playFireSound();
            audioController.playHitlerGrunts();
            gameManager.increaseMultiplier();
            animator.SetBool("burning", true);
            particleSystem.GetComponent<ParticleSystem>().Play();
            GameObject multiplierText = PoolingSystem.Instance.InstantiateAPS("MultiplierText", coll.transform.position, Quaternion.identity);
            // The text shows the multiplier after increaseMultiplier has run, for example "X3" if
            // the multiplier went from 2 to 3.
            multiplierText.GetComponent<MultiplierTextController>().setText("X" + gameManager.multiplier);
        }

        // A falling stone ends the extra-life wait. It re-enables movement, slides the character
        // back to x -0.6 through returningToGame, and restores the game speed saved before
        // awaitStone.
        if (coll.gameObject.tag == "rock")
        {
            audioController.playSelectionSound();
            audioController.playHitlerGrunts();
            animator.SetBool("holdHand", false);
            PoolingSystem.Instance.InstantiateAPS("RockParticles", coll.transform.position, Quaternion.identity);
            coll.gameObject.DestroyAPS();
            movementScript.enabled = true;
            returningToGame = true;
            audioController.playGamePlayMusic(true);
            gameManager.gameSpeed = resumableGameSpeed;
            gameManager.gameActive = true;
            // Gives 2 s of invincibility so that obstacles hit while returning to play are
            // smashed, as the hand branches below show.
            temporaryInvincibility = true;
            audioController.playFallingSound(false);
            Invoke("reEnableCollider", 2);


        }

        if (coll.gameObject.tag == "demon")
        {
            if (!climbing || !escaping)
            {
                AchievementSynchroniser.Instance.IncrementSlug("get-caught", 1);
                // An inventory entry named exactly "Rock" counts as an extra life, and this check
                // repeats in each deadly collision. The name must match the one the inventory
                // screen adds.
                bool foundRock = false;

                for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
                {
                    if (powerUpInventory.powerUpObjects[i].powerUpName == "Rock")
                    {
                        foundRock = true;
                        break;
                    }
                }
                // With no extra life the run ends. Both colliders are disabled so the pair cannot
                // collide again, and the escaping flag sends the character upward in Update.
                if (!foundRock)
                {

                    coll.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    movementScript.enabled = false;
                    gameObject.transform.rotation = Quaternion.identity;
                    gameManager.gameSpeed = 0;
                    gameManager.endGame();
                    escaping = true;
                    audioController.playHitlerLaughter();
                    audioController.playGamePlayMusic(false);
                }
                else
                {
                    movementScript.enabled = false;
                    // The current speed is saved before zeroing it, so the stone collision can
                    // restore it.
                    resumableGameSpeed = gameManager.gameSpeed;
                    gameManager.gameSpeed = 0;
                    awaitStone();
                }
            }
        }

        // Each pickup adds a named entry with its sprite and an item ID to the run's inventory,
        // refreshes the buttons, and returns the pickup to the pool.
        if (coll.gameObject.tag == "speedpowerup")
        {
            powerUpInventory.addPowerUp("Boost", coll.gameObject.GetComponent<SpriteRenderer>().sprite, "boost_regular");
            powerUpInventoryController.populatePowerUpButtons();
            coll.gameObject.DestroyAPS();
            audioController.playPickUpPowerUpSounds();
        }

        if (coll.gameObject.tag == "dynamitepowerup")
        {
            powerUpInventory.addPowerUp("Bomb", coll.gameObject.GetComponent<SpriteRenderer>().sprite, "dynamite_regular");
            powerUpInventoryController.populatePowerUpButtons();
            coll.gameObject.DestroyAPS();
            audioController.playPickUpPowerUpSounds();
        }

        if (coll.gameObject.tag == "fuelpowerup")
        {
            powerUpInventory.addPowerUp("Fuel", coll.gameObject.GetComponent<SpriteRenderer>().sprite, "fuel_regular");
            powerUpInventoryController.populatePowerUpButtons();
            coll.gameObject.DestroyAPS();
            audioController.playPickUpPowerUpSounds();
        }

        if (coll.gameObject.tag == "wall")
        {
            // Walls are ignored entirely during a boost. Outside one, they end the run or use up
            // the extra life.
            if (!inPowerUp)
            {
                bool foundRock = false;

                for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
                {
                    if (powerUpInventory.powerUpObjects[i].powerUpName == "Rock")
                    {
                        foundRock = true;
                        break;
                    }
                }
                if (!foundRock)
                {
                    // Skips the laughter and music stop if a hand taunt has already played them.
                    if (!taunting)
                    {
                        audioController.playHitlerLaughter();
                        audioController.playGamePlayMusic(false);
                    }
                    GetComponent<BoxCollider2D>().enabled = false;
                    escaping = true;
                    Debug.Log("collided with wall!");
                    gameObject.transform.rotation = Quaternion.identity;
                    movementScript.enabled = false;
                    animator.SetBool("escaping", true);
                    gameManager.gameSpeed = 0;
                    gameManager.endGame();
                } else
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                    // Flips the character horizontally before waiting for the stone.
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                    resumableGameSpeed = gameManager.gameSpeed;
                    awaitStone();
                    
                }
            }
        }

        // Hands are handled only while not escaping, so nothing reacts to them once the run has
        // ended.
        if (!escaping)
        {
            if (coll.gameObject.tag == "lefthand")
            {
                //if in power uo, break through the obstacle.
                if(inPowerUp || temporaryInvincibility)
                {
                    // During a boost or the post-stone invincibility the hand is destroyed. Debris
                    // particles spawn 30 units below the character.
                    PoolingSystem.Instance.InstantiateAPS("DestructionParticles", new Vector3(transform.position.x, transform.position.y - 30, transform.position.z), Quaternion.identity);
                    audioController.playWallBurstSound();
                    coll.gameObject.DestroyAPS();

                } else
                {
                    bool foundRock = false;

                    for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
                    {
                        if (powerUpInventory.powerUpObjects[i].powerUpName == "Rock")
                        {
                            foundRock = true;
                            break;
                        }
                    }
                    if (!foundRock)
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        gameObject.transform.rotation = Quaternion.identity;
                        movementScript.enabled = false;
                        gameManager.gameSpeed = 0;
                        // A positive climbing velocity makes the later climb in Update move the
                        // character left. The hand's collider is disabled so it cannot hit again
                        // during the taunt.
                        climbing_velocity = climbing_speed;
                        taunt();
                        coll.gameObject.GetComponent<Collider2D>().enabled = false;
                    } else
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        resumableGameSpeed = gameManager.gameSpeed;
                        coll.gameObject.GetComponent<Collider2D>().enabled = false;
                        awaitStone();
                    }
                }
            }

            if (coll.gameObject.tag == "righthand")
            {
                //if in power up, break through the obstacle.
                if (inPowerUp || temporaryInvincibility)
                {
                    PoolingSystem.Instance.InstantiateAPS("DestructionParticles", new Vector3(transform.position.x, transform.position.y - 30, transform.position.z), Quaternion.identity);
                    audioController.playWallBurstSound();
                    coll.gameObject.DestroyAPS();
                } else
                {

                    bool foundRock = false;

                    for (int i = 0; i < powerUpInventory.powerUpObjects.Count; i++)
                    {
                        if (powerUpInventory.powerUpObjects[i].powerUpName == "Rock")
                        {
                            foundRock = true;
                            break;
                        }
                    }
                    if (!foundRock)
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        gameObject.transform.rotation = Quaternion.identity;
                        movementScript.enabled = false;
                        gameManager.gameSpeed = 0;

                        // Mirrors the left-hand case: the character is flipped and the climbing
                        // velocity is negated, so the climb goes the other way.
                        transform.localScale = new Vector3(-1f, 1f, 1f);
                        taunt();
                        climbing_velocity = climbing_speed * -1 ;
                        coll.gameObject.GetComponent<Collider2D>().enabled = false;
                    }
                    else
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        // Flips the character as in the right-hand loss case, then waits for the
                        // stone.
                        transform.localScale = new Vector3(-1f, 1f, 1f);
                        resumableGameSpeed = gameManager.gameSpeed;
                        coll.gameObject.GetComponent<Collider2D>().enabled = false;
                        awaitStone();
                    }
                }
            }
        }
    }

}
