/*
 * Drives a 2D platform character from steering input and from ground contacts. Begin wires the
 * physics object, keeps only the control scheme chosen in the Opcje1 preference and hands itself
 * to that ISteering. After that, input arrives through Move, Jump, Crouch, Attack and Slam, while
 * the protected Gravity routine turns ground hits into JumpContinue, JumpEnd or JumpFall. The
 * flags jump, crouch, slide, slam and attack gate one another, and block gathers every reason
 * input is ignored. The two animation-block flags decide when a one-shot clip may give way to the
 * idle loop chosen in Animation.
 */
using UnityEngine;

public class Player : MonoBehaviour, IControl, IPlayer
{
    [Header("Data")]
    public float speed;
    [Header("State")]
    public bool block;
    public Elevator elevator;
    [Header("Requirement")]
    public new Animation animation;
    public new BoxCollider2D collider;
    public MyPhysics physics;
    protected AudioSource audioSource;
    protected Controller controller;
    protected bool animationBlock;
    protected bool animationBlockAdmin;
    protected bool attack;
    protected bool crouch;
    protected bool jump;
    protected bool move;
    protected bool slam;
    protected bool slide;
    protected bool attackBlock;
    protected bool getUp = true;
    protected int crouchStage;
    protected int jumpId;
    protected float direction;
    protected bool slamBlock;
    protected float slideTime;
    protected float slideBonus = 1;
    protected float jumpBonus = 1;
    protected int slideMultiplier = 2;
    protected Vector2 attackSize;
    public GameObject slamParticle;

    /// <summary>
    /// Setting this recomputes block at once, so a slam lock takes effect in the same call.
    /// </summary>
    protected bool SlamBlock
    {
        get
        {
            return slamBlock;
        }
        set
        {
            slamBlock = value;

            BlockUpdate();
        }
    }

    public virtual void Begin(Controller controller, GameObject control)
    {
        Engine.SetPhysics(gameObject, physics);
        physics.layer = Info.general.layerObstacle | Info.general.layerInteractive;

        // The attack box is twice the collider's width and slightly shorter than it.
        attackSize = new Vector2(collider.size.x * 2, collider.size.y - 0.1f);
        physics.gameObject.AddComponent<AudioListener>();
        audioSource = gameObject.AddComponent<AudioSource>();
        // A value of 0 keeps Virtual, 1 keeps VirtualArrows and 2 keeps Keyboard. DestroyImmediate
        // is needed so the GetComponent<ISteering> call below cannot find a scheme that is only
        // queued for removal.
        int typKontroler = PlayerPrefs.GetInt("Opcje1");
        if(typKontroler != 0)
        {
            Virtual virt = control.GetComponent<Virtual>();
            Destroy(virt.pad.parent.gameObject);
            DestroyImmediate(virt);
        }
        if(typKontroler != 1)
        {
            VirtualArrows virtArr = control.GetComponent<VirtualArrows>();
            Destroy(virtArr.arrows);
            DestroyImmediate(virtArr);
        }
        if(typKontroler != 2)
        {
            DestroyImmediate(control.GetComponent<Keyboard>());
        }
        control.GetComponent<ISteering>().Begin(this);
        this.controller = controller;
    }

    public virtual void AttackEndBlock()
    {
        attackBlock = false;
    }

    public virtual void AttackEnd()
    {
        attack = false;

        if(jump)
        {
            AnimationPlay("jump0", false, false);
            // Skipping to the end of jump0 holds its last airborne pose instead of replaying the
            // takeoff.
            animation["jump0"].time = animation["jump0"].length;
        }

        // attackBlock stays set for 0.3 s after the attack ends, which limits how fast attacks can
        // repeat.
        Invoke("AttackEndBlock", 0.3f);
    }

    public virtual void Attack()
    {
        if(block || attack || attackBlock || crouch)
        {
            return;
        }

        attack = true;

        attackBlock = attack;

        AnimationPlay("attack", true, true);
        Audio(Info.general.audioAttack);
    }

    public virtual void Crouch(bool result, bool admin)
    {
        // admin lets JumpCommon force a stand-up during a jump or slide. The equality check
        // matters because ColliderChange alternates, so it must run only on a real change.
        if(block || crouch == result || !getUp || ((jump || slide) && !admin))
        {
            return;
        }

        crouch = result;

        if(attack)
        {
            AnimationStop();
        }

        ColliderChange();

        // Rozpędzanie się po ziemi.
        if(result && direction != 0)
        {
            SlideStart();
        }
    }

    public virtual void Jump()
    {
        // This allows two jumps. The first starts with jumpId 0 and leaves 1, the second leaves 2,
        // and later calls return. After JumpFall sets jumpId to 1, only one air jump is left.
        if(block || (jump && jumpId > 1))
        {
            return;
        }

        if(!jump)
        {
            JumpCommon();

            // Rozpędzanie się w powietrzu poprzez jazdę w kuckach.
            if(slide)
            {
                slideBonus += slideTime * slideMultiplier;
            }
            Audio(Info.general.audioJump);
        }

        JumpStart();

        if(controller)
        {
            controller.challenge.Jump();
        }
    }

    public virtual void JumpCommon()
    {
        // This toggles instead of setting, so every caller checks jump first. It also forces a
        // crouching player to stand.
        jump = !jump;

        if(crouch)
        {
            getUp = true;

            Crouch(!crouch, true);
        }
    }

    public virtual void JumpContinue()
    {
        if(slam)
        {
            return;
        }

        // Resetting jumpId to 0 makes a bounce as strong as a first jump and keeps the second jump
        // available.
        jumpId = 0;

        JumpStart();
        Audio(Info.general.audioRepulse);
    }

    public virtual void JumpEnd()
    {
        if(!jump)
        {
            return;
        }

        JumpCommon();
        SlideEnd();

        if(!animationBlockAdmin)
        {
            AnimationStop();
        }

        jumpId = 0;
    }

    public virtual void JumpFall()
    {
        if(jump)
        {
            return;
        }

        JumpCommon();
        SlideEnd();

        AnimationPlay("jump0", false, false);

        jumpId = 1;
    }

    protected virtual void JumpStart()
    {
        // With jumpBonus 1, jumpId 0 gives 15 and jumpId 1 gives 15 × 0.85 = 12.75. The bonus
        // applies to one jump only and then resets to 1.
        physics.gravityActualStrength = 15 * jumpBonus * (1.0f - jumpId * 0.15f);

        AnimationPlay("jump" + jumpId++, false, false);

        jumpBonus = 1;
    }

    public virtual void Move(float value)
    {
        // direction is stored before the block check, so Crouch sees the latest direction even
        // while input is blocked.
        direction = value;

        if(block || value == 0)
        {
            return;
        }

        move = true;
    }

    public virtual void SlamEndBlock()
    {
        SlamBlock = false;
    }

    public virtual void SlamEnd()
    {
        slam = false;

        AnimationPlay("slamend");
        // The particle is rotated −90° about x and removed after 2 s.
        GameObject particle = Instantiate(slamParticle, transform.position, Quaternion.Euler(-90, 0, 0));
        Destroy(particle, 2);

        // The slam lock lasts 0.5 s after landing, through SlamBlock, which also updates block.
        Invoke("SlamEndBlock", 0.5f);
        AudioSlam();
    }

    public virtual void Slam()
    {
        if(block || !jump)
        {
            return;
        }

        if(slide)
        {
            SlideEnd();
        }

        slam = true;

        SlamBlock = slam;

        // A negative strength pushes the player downward, and Slam requires being in a jump.
        physics.gravityActualStrength = -10;

        AnimationPlay("slam", true, true);
    }

    protected virtual void SlideEnd()
    {
        slide = false;

        slideBonus = 1;
    }

    protected virtual void SlideStart()
    {
        slide = true;

        AnimationPlay("slide");

        slideBonus += slideTime * slideMultiplier;

        Audio(Info.general.audioSlide);
    }

    protected void Gravity()
    {
        bool skok = false;
        int ile = 0;
        // This starts true when an elevator is held and is cleared only by an elevator hit, so
        // walking off releases the reference.
        bool opuszczenie = elevator;

        float gravitySum = physics.gravityActualStrength;

        RaycastHit2D[] hits = physics.Gravity(false);

        foreach(RaycastHit2D hit in hits)
        {
            bool naskok;

            // Non-enemy hits count as a stomp whenever the vertical strength is nonzero, but
            // enemies count only while falling.
            if(hit.transform.tag != "Enemy")
            {
                naskok = gravitySum != 0;
            }
            else
            {
                naskok = gravitySum < 0;
            }
            if(Info.IsInteractive(hit))
            {
                if(Interaction(hit.transform, naskok.ToInt() * 2))
                {
                    // Only a bounce reported while falling causes a rebound.
                    if(gravitySum < 0 && !skok)
                    {
                        skok = true;
                    }
                }
            }
            else if(Info.IsElevator(hit))
            {
                if(!elevator)
                {
                    elevator = hit.transform.GetComponent<Elevator>();
                }

                opuszczenie = false;
            }

            // Hits on layer 12 are left out of the ground count, so they alone never end a jump.
            if(hit.transform.gameObject.layer != 12)
            {
                ile++;
            }
        }

        if(opuszczenie)
        {
            elevator = null;
        }

        // A rebound wins over landing, and landing wins over falling.
        if(skok)
        {
            JumpContinue();
        }
        else if(ile > 0)
        {
            physics.gravityActualStrength = 0;

            JumpEnd();
        }
        else
        {
            JumpFall();
        }
    }

    protected void AttackInteraction()
    {
        Collider2D[] hits = Physics2D.OverlapBoxAll(collider.bounds.center, attackSize, 0, Info.general.layerInteractive);

        foreach(Collider2D hit in hits)
        {
            Interaction(hit.transform, 1);
        }
    }

    protected bool Interaction(Transform transform, int id)
    {
        if(Info.Lost)
        {
            return false;
        }
        // Info.interaction is set before the target's Action runs, so the target can read it.
        Info.interaction = id;
        IInteraction interaction = transform.GetComponent<IInteraction>();
        bool wynik = interaction.Bounce();
        // When Action returns true, the controller applies damage and the bounce is cancelled.
        if(interaction.Action(id, true))
        {
            controller.Damage();
            wynik = false;
        }
        return wynik;
    }

    protected void InteractionCommon(RaycastHit2D[] hits, int id)
    {
        foreach(RaycastHit2D hit in hits)
        {
            if(Info.IsInteractive(hit))
            {
                Interaction(hit.transform, id);
            }
        }
    }

    protected void SlamInteraction(float multiplier)
    {
        // The box grows by this frame's fall distance, so a strength of −10 with a 0.02 s frame
        // adds 0.2 of height.
        Collider2D[] hits = Physics2D.OverlapBoxAll(transform.position, new Vector2(attackSize.x * multiplier, attackSize.y - physics.gravityActualStrength * Time.deltaTime), 0, Info.general.layerInteractive);

        foreach(Collider2D hit in hits)
        {
            Interaction(hit.transform, 4);
        }
    }

    protected virtual void Animation()
    {
        // The idle loop is chosen only when no one-shot clip holds the block and the player is not
        // sliding.
        if(animationBlock || slide)
        {
            return;
        }

        string nazwa = "stand";
        if(crouch)
        {
            nazwa = "crouch";
        }
        else if(move)
        {
            nazwa = "walk";
        }

        // The clip restarts only when it is not already enabled, so the loop is not reset every
        // frame.
        if(!animation[nazwa].enabled)
        {
            AnimationPlay(nazwa);
        }
    }

    protected void AnimationPlay(string name)
    {
        animation.Play(name);
    }

    protected void AnimationPlay(string nazwa, bool automat, bool admin)
    {
        // An admin clip such as attack, slam or death cannot be replaced by a non-admin one until
        // AnimationStop runs.
        if(animationBlockAdmin && !admin)
        {
            return;
        }

        AnimationPlay(nazwa);

        animationBlock = true;

        animationBlockAdmin = admin;

        // This cancels a pending stop, so an earlier clip's timer cannot end this one early.
        CancelInvoke("AnimationStop");

        if(automat)
        {
            Invoke("AnimationStop", animation[nazwa].length);
        }
    }

    public void AnimationStop()
    {
        animationBlock = false;
        animationBlockAdmin = false;
    }

    void Audio(AudioClip clip)
    {
        audioSource.clip = clip;

        audioSource.Play();
    }

    void AudioSlam()
    {
        // The integer Range excludes its upper bound, so this picks index 0 or 1.
        Audio(Info.general.audioSlam[Random.Range(0, 2)]);
    }

    public virtual void BlockUpdate()
    {
        // block is recomputed only when this is called, so changes to the static flags apply on
        // the next call.
        block = SlamBlock || Info.Lost || Info.Freeze || Info.Pause;
    }

    public virtual void DeathEnd()
    {
        AnimationStop();
    }

    public virtual void DeathStart()
    {
        AnimationPlay("death", false, true);
    }

    public virtual void JumpBonus(float value)
    {
        jumpBonus = value;
    }

    public Vector3 GetCenterPosition()
    {
        return collider.bounds.center;
    }

    public BoxCollider2D GetBoxCollider()
    {
        return collider;
    }

    public float GetDirection()
    {
        return direction;
    }

    public MyPhysics GetPhysics()
    {
        return physics;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public void SetPosition(Vector2 position)
    {
        transform.position = position;
    }

    public void ColliderChange()
    {
        Vector2 size = collider.size;
        // crouchStage alternates between 0 and 1. Ratio 0.5 turns size (1, 2) into (2, 1), and
        // ratio 2 turns it back into (1, 2).
        float stosunek = 0.5f + crouchStage * 1.5f;
        float ySize = size.y * stosunek;
        ColliderSize(new Vector2(size.x / stosunek, ySize));
        physics.transform.localPosition = new Vector3(0, ySize * 0.5f - 0.5f, 0);
        crouchStage = (crouchStage + 1) % 2;
    }

    void ColliderSize(Vector2 size)
    {
        collider.size = size;

        // The physics object receives half extents.
        physics.colliderSize = size * 0.5f;
    }
}
