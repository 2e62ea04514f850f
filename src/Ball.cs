/*
 * Drives one sphere in the level. setup() links it to the scene's LevelManager and restores its
 * default look, and init() hands it over to physics. Collision and trigger callbacks then turn
 * contacts into damage, power-ups, bounces and boosts. Invincibility is shown by a shield image:
 * setInvincible sets its CanvasGroup alpha, and a pulse loop and an optional blink loop drive it
 * further, each one rescheduled through LeanTween.delayedCall. Damage goes through LevelManager,
 * and explode() hides and freezes the sphere once hitpoints reach zero. setup() must run before
 * setInvincible or any player collision, because both read manager and shieldImageCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour {

    private LevelManager manager;
    private Rigidbody rb;
    /// <summary>
    /// Guard flag so explode() runs its effects only once; setup() clears it again.
    /// </summary>
    public bool hasExploded = false;
    public GameObject eyeTexture;
    public Light playerLight;
    public bool isInvincible = false;
    public ParticleSystem invincibleParticles;
    public ParticleSystem trailParticles;
    public TrailRenderer trailRenderer;
    public ParticleSystem boostParticles;
    public ParticleSystem deathParticles;
    public Image shieldImage;
    public bool shieldBlinking;
    private CanvasGroup shieldImageCanvas;
    private Color shieldColorDefault;
    private Vector3 shieldScaleDefault;
    public bool isPlayer;
    private float moveSpeed;
    private float ballRadius;
    public Character character;
    public Player playerClass;
    private Vector3 defaultRotation;
    private float bottomY = -1f;

    // Use this for initialization
    void Awake () {
        ballRadius = GetComponent<Renderer>().bounds.size.x * 1.15f;
        rb = GetComponent<Rigidbody>();
        defaultRotation = new Vector3(0f, 90f, 0f);
        setupParticles();
    }

    public void setup()
    {
        // Found by object name, so the scene needs an object called LevelManager that carries that
        // component.
        manager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        moveSpeed = manager.characterMoveSpeed;
        this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Collider>().isTrigger = false;
        // Captured here so that animateShield can restart each pulse from this scale.
        shieldScaleDefault = shieldImage.gameObject.transform.localScale;
        shieldColorDefault = shieldImage.color;
        shieldImageCanvas = shieldImage.gameObject.transform.parent.GetComponent<CanvasGroup>();
        setAlpha(1f);
        playerLight.enabled = true;
        hasExploded = false;
        transform.localEulerAngles = defaultRotation;
        playerLight.enabled = false;
        eyeTexture.SetActive(true);
        trailParticles.Play();
        // Runs after manager is assigned, because setInvincible reads manager.playerClass.
        setInvincible(false);
        shieldBlinking = false;
        trailRenderer.enabled = false;
    }

    public void init()
    {
        //start physics
        rb.useGravity = true;
        // The body reacts to forces only when gravity is on and it is not kinematic; explode() and
        // fadeAnimComplete switch it back to kinematic.
        rb.isKinematic = false;
    }

    public void initSelect()
    {
        // Fetches the canvas here so the shield can be hidden even if setup() has not run.
        shieldImageCanvas = shieldImage.gameObject.transform.parent.GetComponent<CanvasGroup>();
        shieldImageCanvas.alpha = 0;
    }

    void setupParticles () {
        var main = boostParticles.main;
        main.duration = 1f;
        var em = boostParticles.emission;
        em.rateOverDistance = 50;
        em.rateOverTime = 50;
	}

    void Update()
    {
    }

    public void setInvincible(bool value)
    {
        // Turning invincibility off while bouncing only hides the shield and turns the trail on;
        // isInvincible keeps its value, so protection stays.
        if (manager.playerClass.isBouncing && value == false)
        {
            shieldImageCanvas.alpha = 0;
            trailRenderer.enabled = true;
            return;
        }
        // While powerShield is active, a request to drop invincibility is ignored completely.
        if (manager.playerClass.powerShield && value == false)
        {
            return;
        }
        // Remembered so the pulse loop starts only on a change from false to true; a second start
        // would stack another delayedCall chain.
        bool wasInvincible = isInvincible;

        isInvincible = value;
        if (value)
        {
            // While bouncing, the flag is set but the shield stays hidden.
            if (manager.playerClass.isBouncing)
            {
                //nothing
            }
            else
            {
                shieldBlinking = false;
                // 0.7 is also the value blinkShield compares against, so the two must stay equal.
                shieldImageCanvas.alpha = .7f;

                if (!wasInvincible)
                {
                    animateShield();
                }
            }
        }
        else
        {
            invincibleParticles.Stop();
            shieldImageCanvas.alpha = 0;
        }
    }

    public void blinkShield()
    {
        if (shieldImage == null)
        {
            return;
        }
        if (!shieldBlinking)
        {
            return;
        }
        // The exact float comparison works because both values come from the same literals; any
        // other alpha, such as 0, goes to 0.7 first.
        if (shieldImageCanvas.alpha == .7f)
        {
            shieldImageCanvas.alpha = .1f;
        }
        else
        {
            shieldImageCanvas.alpha = .7f;
        }
        // Reschedules itself every 0.17 s, so the loop ends only when shieldBlinking is false or
        // shieldImage is gone.
        LeanTween.delayedCall(0.17f, blinkShield);
    }
    
    void animateShield()
    {
        // Exit of the loop: once isInvincible is cleared, the next scheduled call stops here.
        if (!isInvincible)
        {
            return;
        }
        if (shieldImage == null)
        {
            return;
        }
        float tweenTime = 0.4f;

        // Reset first so that each pulse starts from the default scale and does not grow from the
        // last one.
        shieldImage.gameObject.transform.localScale = shieldScaleDefault;
        TweenCustom.Zoom(shieldImage.gameObject, tweenTime, shieldScaleDefault.x * 1.16f, tweenTime);

        // Next pulse after twice tweenTime, which is 0.8 s.
        LeanTween.delayedCall(tweenTime * 2f, animateShield);
    }

    void invincibleExpired()
    {
        setInvincible(false);
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (!isPlayer)
        {
            return;
        }
        // Only row parts not yet hit count. A vulnerable player takes damage; an invincible one
        // hits the part, passing its position, the current speed and whether the level is arcade.
        if (collision.gameObject.GetComponent<GameRowPart>() != null)
        {
            if (collision.gameObject.GetComponent<GameRowPart>().isHit == false)
            {
                if (!isInvincible)
                {
                    doDamagePlayer();
                }
                else
                {
                    
                    collision.gameObject.GetComponent<GameRowPart>().hit(this.transform.position, manager.playerClass.currentSpeed, manager.levelType == LevelManager.LevelTypes.ARCADE);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!isPlayer)
        {
            return;
        }
        if (manager == null)
        {
            return;
        }
        // Trigger contacts count only while the game is running.
        if (!manager.isGameOver)
        {
            
            bool hadCollision = false;
            if (collider.gameObject.GetComponent<GameRowPart>() != null)
            {

                if (collider.gameObject.GetComponent<GameRowPart>().isHit == false
                    && isInvincible == false)
                {
                    hadCollision = true;
                }
            }
            
            // Damage ends handling here, so a power item or platform touched on the same contact
            // is not processed.
            if (hadCollision)
            {
                doDamagePlayer();
                return;
            }
            if (collider.gameObject.GetComponent<PowerItem>())
            {
                if (!collider.gameObject.GetComponent<PowerItem>().isCollected)
                {
                    manager.playerClass.activatePower(collider.gameObject.GetComponent<PowerItem>());
                }
            }
            // When an object carries both components, bounce wins over boost.
            if(collider.gameObject.GetComponent<PlatformBounce>())
            {
                manager.playerClass.startBounce(collider.gameObject.GetComponent<PlatformBounce>());
            }else if (collider.gameObject.GetComponent<PlatformBooster>())
            {
                manager.playerClass.startBoost(collider.gameObject.GetComponent<PlatformBooster>());
            }
        }
    }
    
    public void fadeAnimComplete()
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }

    /// <summary>
    /// Passing falling = true skips the invincibility check, so a fall damages even a shielded
    /// player.
    /// </summary>
    public void doDamagePlayer(bool falling = false)
    {
        
        if (isInvincible && !falling)
        {
            return;
        }
        // hitpoints is read after damagePlayer, so a hit that brings it to 0 or below explodes the
        // sphere and calls gameOver(false) at once.
        manager.damagePlayer();

        if (manager.hitpoints<=0)
        {
            explode(true);
            manager.gameOver(false);
            return;
        }
    }

    public void explode(bool death = false)
    {
        if (hasExploded) return;
        hasExploded = true;
        eyeTexture.SetActive(false);
        playerLight.enabled = false;
        invincibleParticles.Stop();
        boostParticles.Stop();
        trailParticles.Stop();
        // The sphere is hidden by setting its material alpha to zero rather than by being
        // deactivated.
        Color tmpColor = GetComponent<Renderer>().material.color;
        tmpColor.a = 0;
        this.GetComponent<Renderer>().material.color = tmpColor;
        // With no gravity and a kinematic body, the sphere freezes where it exploded.
        rb.useGravity = false;
        rb.isKinematic = true;
        deathParticles.Play();
    }

    public void setAlpha(float val)
    {
        var renderer = this.GetComponent<Renderer>();
        // Reading renderer.material gives this object its own material instance, so only this
        // sphere's alpha changes.
        Color tmpColor = renderer.material.color;
        tmpColor.a = val;
        renderer.material.color = tmpColor;

        bool shadowEnabled = false;
        if (val>0f)
        {
            shadowEnabled = true;
        }
    }
}
