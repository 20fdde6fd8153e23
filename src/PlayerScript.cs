/*
 * Ball controller that bounces on every collision, sets velocity straight up, leaves splash
 * decals, and dies when a damage area calls ReceiveDamage. Update drives the particle effects from
 * the invulnerability and pass streak state, resizes the capsule while grounded, and runs two
 * timers. One timer blocks repeat bounces for 0.2 s; the other disables the collider for 0.5 s
 * after each bounce. FixedUpdate adds extra downward force and caps the speed. Start looks up
 * objects tagged MainCamera, ControladorGeral and TestBuilder, so they must exist.
 */
using System.Collections;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    private bool PlayerIsAlive = true;

    [Header("Player Configuration")]
    [Space(10)]
    public float JumpForce = 550f;
    /// <summary>
    /// Applied in FixedUpdate, where Time.deltaTime returns the fixed step; with 0.02 s that adds
    /// 20 units of downward force per step.
    /// </summary>
    public float DownForce = 1000f;
    public float MaxVelocity = 35f;
    public bool Invu;
    public bool WithPowerUp;
    private bool IsGrounded;

    public GameObject Anim;
    public GameObject SplashPrefab;
    public LayerMask Layers;
    public AudioClip SquishSound;
    public Transform GroundChecker;
    public ParticleSystem Particle;
    public ParticleSystem InvuParticle2;
    public ParticleSystem Particle2;
    public GameObject DestroyParticle;
    public GameObject SplashParticle;

    #region Custom

    public GameObject CustomMesh;
    public Transform CustomSlot;

    #endregion
    private int Kicks;
    CamerShake CamerS;
    CapsuleCollider CapsuleC;
    ControladorGeral ControladorG;
    AudioSource AudioS;
    Rigidbody Rb;
    TestBuilder TestB;
    float Timer;
    bool Bounced;
    CustomData CustomD;
    bool ColisorAtivado;
    float TimerColisor;

    // Start is called before the first frame update
    void Start()
    {
        CamerS = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CamerShake>();
        AudioS = GetComponent<AudioSource>();
        Rb = gameObject.GetComponent<Rigidbody>();
        ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();
        ControladorG.PlayerIsAlive = true;
        CapsuleC = GetComponent<CapsuleCollider>();
        TestB = GameObject.FindGameObjectWithTag("TestBuilder").GetComponent<TestBuilder>();
        CustomD = ControladorG.GetComponent<CustomData>();

        CapsuleC.enabled = true;
        ColisorAtivado = true;

    }

    // Update is called once per frame
    void Update()
    {
        // The invulnerability particles stop once the level is won, even if Invu is still set.
        if (Invu && !ControladorG.HasWon)
        {
            Particle.Play();
            InvuParticle2.Play();
        }
        else
        {
            Particle.Stop();
            InvuParticle2.Stop();
        }

        // Streak particles play from the second pass in a row without a touch, that is, when the
        // count is 2 or more.
        if (TestB.PlayerPasedWithoutTouch > 1)
        {
            Particle2.Play();
        }
        else
        {
            Particle2.Stop();
        }

        // Grounded means the line from the body to GroundChecker crosses any collider on Layers.
        IsGrounded = Physics.Linecast(transform.position, GroundChecker.position, Layers);

        if(IsGrounded)
        {
            CapsuleC.radius = .58f;
        }
        else
        {
            CapsuleC.radius = .16f;
        }

        if (Bounced)
        {
            Timer += Time.deltaTime;
        }

        // Bounced is set by Bounc, so new collisions are ignored for 0.2 s after each bounce.
        if(Timer >= .2f)
        {
            Bounced = false;
            Timer = 0;
        }

        // Disabling the collider every frame while the flag is false keeps it off until the 0.5 s
        // timer re-enables it.
        if (ColisorAtivado == false)
        {
            TimerColisor += Time.deltaTime;
            CapsuleC.enabled = false;
        }

        if (TimerColisor >= .5f)
        {
            TimerColisor = 0;
            CapsuleC.enabled = true;
            ColisorAtivado = true;
        }
    }

    IEnumerator TimeOut()
    {
        yield return new WaitForSeconds(5);
        WithPowerUp = false;
    }

    /// <summary>
    /// Only WithPowerUp is cleared after five seconds; Invu stays as set here.
    /// </summary>
    public void AddPowerUp()
    {
        Invu = true;
        WithPowerUp = true;
        StartCoroutine(TimeOut());
    }

    #region Custom
    public void UpdatePlayerMesh(GameObject Mesh)
    {
        if (CustomMesh != null)
        {
            Destroy(CustomMesh);
        }

        CustomMesh = Instantiate(Mesh, CustomSlot.position, CustomSlot.rotation);
        // Setting parent keeps world scale, so the local scale is reset to 1 afterwards to match
        // the slot.
        CustomMesh.transform.parent = CustomSlot;
        CustomMesh.transform.localScale = new Vector3(1, 1, 1);
    }
    #endregion

    void FixedUpdate()
    {
        if (Rb.velocity.magnitude > 0)
        {
            Rb.AddForce(new Vector3(0, Time.deltaTime * -DownForce, 0));
        }

        // With default values, a bounce sets y velocity to 550, and the next step clamps it to 35.
        if (Rb.velocity.magnitude > MaxVelocity)
        {
            Rb.velocity = Vector3.ClampMagnitude(Rb.velocity, MaxVelocity);
        }
    }

    // Bounce calculation
    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact within the 0.2 s window bounces, spawns a splash and raises the
        // pitch.
        if (!Bounced)
        {
            Bounc();

            GameObject newSplash = Instantiate(SplashParticle, transform.position - new Vector3(0, .635f, 0), Quaternion.Euler(-90.0f, 0, 0));
            // Parenting to the TestBuilder object makes the particle move with it.
            newSplash.transform.parent = TestB.gameObject.transform;
            Destroy(newSplash, 6f);
            TestB.AddPitch(true);
            // Starts the 0.5 s window in Update during which the capsule is disabled.
            ColisorAtivado = false;
        }
        
    }

    public void Die()
    {
        CamerS.StartCoroutine(CamerS.Shake(.15f, .4f));
        ControladorG.PlayerDies();
        CreateSplasheffect();
        GameObject DestroyP = Instantiate(DestroyParticle, transform.position + new Vector3(0, .15f, 0), Quaternion.Euler(-90.0f, 0, 0));
        DestroyP.transform.parent = TestB.gameObject.transform;
        Destroy(DestroyP, 6f);
        Destroy(gameObject);
    }

    public void ReceiveDamage()
    {
        // No health count: any single hit kills, through PlayerLifeChecker and Die.
        PlayerIsAlive = false;
        PlayerLifeChecker();
    }

    void PlayerLifeChecker()
    {
        if (!PlayerIsAlive)
        {
            Die();
        }
    }

    void CreateSplasheffect()
    {
        RaycastHit hit;

        // Casts 1 unit along the object's local down axis against Layers; if nothing is hit, no
        // decal is made and no damage is dealt.
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hit, 1, Layers))
        {
            float RandomSize = Random.Range(1f, 1.7f);
            // Integer overload: the yaw is a whole number from 0 to 359.
            float RandomAngle = Random.Range(0, 360);

            // Offset 0.01 along the surface normal places the decal just above the surface.
            GameObject LocalSplash = Instantiate(SplashPrefab, hit.point + hit.normal * .01f, Quaternion.Euler(new Vector3(0, RandomAngle, 0)));

            LocalSplash.transform.localScale = new Vector3(RandomSize, RandomSize, RandomSize);

            // Parenting to the hit object makes the decal follow it, and the decal goes away if
            // that object is destroyed.
            LocalSplash.transform.parent = hit.transform;
            Destroy(LocalSplash, 6f);

            // Each bounce or death that lands on a Destructive object takes one point of Life from
            // it.
            if (hit.transform.tag == "Destructive")
            {
                hit.transform.GetComponent<DestructiveBehaviour>().ReceiveDamage();

            }
        }
    }

    void Bounc()
    {
        if(PlayerIsAlive) 
        {
            Kicks++;
            // Replaces the whole velocity, cancelling any horizontal motion.
            Rb.velocity = new Vector3(0, JumpForce, 0);
            Bounced = true;
            Anim.GetComponent<Animator>().Play("BouncAnimation");
            CreateSplasheffect();
            AudioS.clip = SquishSound;
            AudioS.Play();

            // A bounce without invulnerability puts the passes in a row and the points per pass back,
            // via TestB.
            if (!Invu)
            { 
                TestB.ResetScoreGetPoints();
            }

        }
    }
}
