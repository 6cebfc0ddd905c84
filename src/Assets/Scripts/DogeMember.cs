/*
 * Drives one party member's sprite: where it sits in the scene hierarchy, its idle and squash
 * bounces, blinking while invulnerable, spins and the death fall. It acts only through the static
 * events it subscribes to in Awake, and filters each one by comparing its own id with the event's
 * member index or with activeDogeID, its local count of lost front members. Every animation runs
 * as a MEC coroutine under a tag unique to this instance, so starting an animation of one kind
 * first kills the old one. The charge, squash and idle-bounce loops share squishTag and so cancel
 * one another. PrepareDoge must run first, since it creates the animated sprite that blinking and
 * hiding use.
 */
using System.Collections.Generic;
using DG.Tweening;
using Anima2D;
using UnityEngine;
using MEC;

public class DogeMember : MonoBehaviour {
    public int id;
    private SpriteRenderer sprite;
    private int origLayer;
    private Transform playAreaGO;
    private Transform followerGO;
    private Transform mainDogeGO;
    private Transform spinnerGO;
    private Transform deathSpinnerGO;
    /// <summary>
    /// Coroutine tags are built in Awake from the GameObject's hash code, so each member kills only
    /// its own coroutines.
    /// </summary>
    private string spinTag;
    private string blinkTag;
    private string replaceMainDogeTag;
    private string fallTag;
    private string squishTag;
    /// <summary>
    /// Index of the member now in front. PrepareDoge resets it to 0 and CountNextActiveDoge raises
    /// it after each unshielded party hit.
    /// </summary>
    private int activeDogeID;
    private GameObject animatedDogeSprite;
    /// <summary>
    /// posOffset is this member's local offset under whichever anchor holds it; spinnerOffset is
    /// the spinner's local position under its follower.
    /// </summary>
    private Vector3 posOffset = new Vector3(0f, -0.94f, 0f);
    private Vector3 spinnerOffset = new Vector3(0f, 0.5f, 0f);

    private void Awake() {
        sprite = GetComponent<SpriteRenderer>();
        origLayer = sprite.sortingOrder;
        spinTag = gameObject.GetHashCode() + "Spin";
        blinkTag = gameObject.GetHashCode() + "Blink";
        replaceMainDogeTag = gameObject.GetHashCode() + "ReplaceMainDoge";
        fallTag = gameObject.GetHashCode() + "Fall";
        squishTag = gameObject.GetHashCode() + "Squish";
        // Expects the hierarchy follower > spinner > this member; spinnerGO is the pivot that
        // follower spins rotate.
        spinnerGO = transform.parent;
        followerGO = spinnerGO.parent;
        // Found by exact scene object names; if one is missing, Find returns null and the
        // .transform access throws.
        playAreaGO = GameObject.Find("Play Area").transform;
        mainDogeGO = GameObject.Find("Spin Anchor").transform;
        deathSpinnerGO = GameObject.Find("Death Spin Anchor").transform;

        DogeParty.OnPrepareDoge += PrepareDoge;
        JumpInputs.OnStartCharge += Charge;
        JumpInputs.OnCancelCharge += Charge;
        InputCanceler.OnInput += CancelCharge;
        JumpInputs.OnJump += CancelCharge;
        SpinInputs.OnSpin += Boing;
        WallChecker.OnBounce += Boing;
        DogeFollower.OnFollowBounce += Boing;
        JumpMotor.OnLand += BoingForever;
        DogeFollower.OnFollowDone += BoingForever;
        DogeFollower.OnFollowDone += ShowSprite;
        DogeCollider.OnInvulnerableStart += BlinkStart;
        DogeCollider.OnInvulnerableEnd += BlinkEnd;
        DogeParty.OnDogeHit += DeathMove;
        DogeParty.OnDogeHit += ReplaceMainDoge;
        DogeParty.OnDogeHit += FollowerDeathSpin;
        DogeParty.OnDogePartyHit += Boing;
        DogeParty.OnDogePartyHit += CountNextActiveDoge;
        DogeFollower.OnFollowBounce += FollowerBounceSpin;
        Lakitu.OnLakituDone += StopSpin;
    }

    /// <summary>
    /// Resets and dresses only the member whose id matches the slot; doge is null for an empty
    /// party slot.
    /// </summary>
    private void PrepareDoge(int dogeID, DogeData doge, bool isRevive) {
        if(id != dogeID)
            return;

        if(animatedDogeSprite != null)
            Destroy(animatedDogeSprite);
            
        // Stops anything left from the previous run, including a death spin or fall.
        Timing.KillCoroutines(spinTag);
        Timing.KillCoroutines(blinkTag);
        Timing.KillCoroutines(replaceMainDogeTag);
        Timing.KillCoroutines(fallTag);
        Timing.KillCoroutines(squishTag);
        activeDogeID = 0;
        // Member 0 leads from the main anchor; the others go back under their own spinner, which
        // is reset to spinnerOffset with no rotation.
        if(id == 0) {
            transform.parent = mainDogeGO;
            sprite.sortingOrder = origLayer;
        } else {
            spinnerGO.localPosition = spinnerOffset;
            spinnerGO.rotation = Quaternion.identity;
            transform.parent = spinnerGO;
        }
        transform.localPosition = posOffset;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
        if(doge != null) {
            animatedDogeSprite = Instantiate(doge.animatedSprite, transform.position, Quaternion.identity, transform);
            for(int i = 0; i < animatedDogeSprite.transform.childCount; i++) {
                SpriteMeshInstance sInst = animatedDogeSprite.transform.GetChild(i).GetComponent<SpriteMeshInstance>();
                if(sInst == null)
                    continue;
                
                // Shifts each mesh piece by the member's base order, so the pieces keep their
                // relative layering above this member's layer.
                sInst.sortingOrder += origLayer;
                // Gives the animator a random speed between 0.6 and 1.2 so members' idle cycles
                // drift apart; it is reassigned once for each mesh child.
                animatedDogeSprite.GetComponent<Animator>().speed = UnityEngine.Random.Range(0.6f, 1.2f);
                if(i == 0) {
                    // Reaches the costume displayer through a fixed child path (fourth child, then
                    // the first child three levels down), so the prefab must keep that layout;
                    // this runs only when child 0 has a SpriteMeshInstance.
                    DogeCostumeDisplayer dogeCostumeDisplayer = animatedDogeSprite.transform.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<DogeCostumeDisplayer>();
                    dogeCostumeDisplayer.index = id;
                    dogeCostumeDisplayer.ShowCostume();
                }
            }
            sprite.sprite = doge.sprite;
            // Starts the idle bounce; a revived member also blinks.
            BoingForever();
            
            if(isRevive)
                BlinkStart();
        } else {
            sprite.sprite = null;
        }
    }

    private void CountNextActiveDoge(bool lastDoge, bool toPrevPos) {
        // With the shield power-up no member is lost, so the front index stays put. Example: after
        // two unshielded hits activeDogeID is 2, and member 2 answers the front-only bounces.
        if(PlayerPrefs.HasKey("PowerUp_Shield")) return;
        activeDogeID++;
    }

    private void ShowSprite(int id) {
        if(this.id != id)
            return;
        
        // Restores the member's draw order once it has finished following.
        sprite.sortingOrder = origLayer;
    }

    private void BlinkStart() {
        Timing.RunCoroutine(Blink(), blinkTag);
    }

    private void BlinkEnd() {
        Timing.KillCoroutines(blinkTag);
        // Only the member on the main anchor re-shows its animated sprite, because Blink hides
        // nothing on followers.
        if(transform.parent != mainDogeGO)
            return;

        animatedDogeSprite.SetActive(true);
    }

    private IEnumerator<float> Blink() {
        float blinkSpd = 0.25f;

        // Waits two seconds and then blinks only if this member is on the main anchor. Each
        // half-cycle is 0.125 s, so it blinks four times a second until BlinkEnd kills it.
        yield return Timing.WaitForSeconds(2f);
        if(transform.parent != mainDogeGO)
            yield break;

        while(true) {
            animatedDogeSprite.SetActive(false);
            yield return Timing.WaitForSeconds(blinkSpd * 0.5f);
            animatedDogeSprite.SetActive(true);
            yield return Timing.WaitForSeconds(blinkSpd * 0.5f);
        }
    }

    /// <summary>
    /// The hit member spins endlessly on the death anchor while it falls off screen.
    /// </summary>
    private void DeathMove(int id, bool toPrevPos) {
        if(this.id != id)
            return;
        
        Spin(true, true, true);
        Fall();
    }

    private void ReplaceMainDoge(int dogeID, bool toPrevPos) {
        // Only the member directly behind the hit one moves up to the main anchor.
        if(id != dogeID + 1)
            return;
        
        Timing.KillCoroutines(replaceMainDogeTag);
        Timing.RunCoroutine(_ReplaceMainDoge(), replaceMainDogeTag);
    }

    private IEnumerator<float> _ReplaceMainDoge() {
        float replaceSpd = 0.5f;

        float lerp = 0f;
        // Each frame lerps from the current position by a factor that grows by half the frame
        // time, so the move eases in and ends after about two seconds.
        while(lerp < 1f) {
            spinnerGO.position = Vector3.Lerp(spinnerGO.position, mainDogeGO.position, lerp);
            lerp += Timing.DeltaTime * replaceSpd;
            yield return 0f;
        }
        
        // Stops its follower spin, takes the main anchor's parent, offset and rotation, and puts
        // its now empty spinner back at spinnerOffset.
        StopSpin();
        transform.parent = mainDogeGO;
        transform.localPosition = posOffset;
        transform.rotation = mainDogeGO.rotation;
        spinnerGO.localPosition = spinnerOffset;
    }

    private void FollowerBounceSpin(int dogeID) {
        // Only followers still behind the front member (activeDogeID below id) make a single spin
        // on a follow bounce.
        if(dogeID != id || activeDogeID >= id)
            return;

        Spin(false, false, false);
    }

    private void FollowerDeathSpin(int dogeHit, bool toPrevPos) {
        // Every member behind the hit one spins endlessly on its own spinner until StopSpin.
        if(id <= dogeHit)
            return;
        
        Spin(false, true, true);
    }

    /// <summary>
    /// Kills any running spin first, so a member has at most one spin coroutine.
    /// </summary>
    private void Spin(bool mainDogeDeath, bool infiniteSpin, bool startDelay) {
        Timing.KillCoroutines(spinTag);
        Timing.RunCoroutine(_Spin(mainDogeDeath, infiniteSpin, startDelay), spinTag);
    }

    private IEnumerator<float> _Spin(bool mainDogeDeath, bool infiniteSpin, bool startDelay) {
        int curSpins = 0;
        float spinLerp = 0f;
        float spinSpd = 3f;
        Transform spinner;

        if(mainDogeDeath)
            spinner = deathSpinnerGO;
        else
            spinner = spinnerGO;

        spinner.rotation = Quaternion.identity;
        if(startDelay)
            yield return Timing.WaitForSeconds(0.2f);
        
        // A death spin is faster (4 instead of 3) and moves this member onto the death anchor,
        // placed at the main anchor's position plus posOffset.
        if(mainDogeDeath) {
            spinSpd += 1f;
            Vector3 toPos = new Vector3(mainDogeGO.position.x + posOffset.x, mainDogeGO.position.y + posOffset.y, mainDogeGO.position.z + posOffset.z);

            transform.rotation = Quaternion.identity;
            deathSpinnerGO.rotation = Quaternion.identity;
            deathSpinnerGO.position = toPos;
            transform.parent = deathSpinnerGO;
            transform.localPosition = posOffset;
        }

        // spinLerp grows by frame time times speed, so at speed 3 one turn takes about a third of
        // a second. An endless spin wraps it back into 0 to 1; a single spin lets it pass 1, where
        // Mathf.Lerp clamps the angle to 360 and the loop ends.
        while(infiniteSpin || (!infiniteSpin && curSpins < 1)) {
            spinLerp += Timing.DeltaTime * spinSpd;
            while(spinLerp >= 1f && infiniteSpin)
                spinLerp -= 1f;

            spinner.eulerAngles = new Vector3(0f, 0f, Mathf.Lerp(0f, 360f, spinLerp));
            if(!infiniteSpin && spinLerp >= 1f)
                curSpins++;

            yield return 0f;
        }
    }

    private void StopSpin() {
        // Members already lost (id below activeDogeID) keep their death spin; the rest stop and
        // reset their spinner.
        if(id <= activeDogeID - 1)
            return;
        
        Timing.KillCoroutines(spinTag);
        spinnerGO.rotation = Quaternion.identity;
    }

    private void Fall() {
        Timing.KillCoroutines(fallTag);
        Timing.RunCoroutine(_Fall(), fallTag);
    }

    private IEnumerator<float> _Fall() {
        // After 0.35 s the death anchor moves left toward 12.5 units off its start, rises 1.5
        // units and then drops to 10 below the start.
        yield return Timing.WaitForSeconds(0.35f);
        float startX = deathSpinnerGO.position.x;
        float startY = deathSpinnerGO.position.y;
        float endX = -12.5f;
        float endYUp = 1.5f;
        float endYDown = -10f;
        bool doneUp = false;
        bool doneDown = false;
        float horizontalLerp = 0f;
        float verticalLerp = 0f;
        float hSpd = 0.4f;
        float vSpd = 5.5f;
        float fadeLerp = 1f;
        float fadeSpd = 1f;
        // Grows the member toward six times its size; the tween uses fallTag, so HideDoge's kill
        // also stops it.
        Timing.RunCoroutine(Auto.ScaleTo(transform, Vector3.one * 6f, 3f, fallTag), fallTag);
        while(!doneDown) {
            fadeLerp = Mathf.Clamp(fadeLerp - (Timing.DeltaTime * fadeSpd), 0f, 1f);

            horizontalLerp += Timing.DeltaTime * hSpd;
            deathSpinnerGO.position = new Vector3(Mathf.Lerp(startX, startX + endX, horizontalLerp), deathSpinnerGO.position.y, deathSpinnerGO.position.z);

            if(!doneUp) {
                verticalLerp += Timing.DeltaTime * vSpd;
                deathSpinnerGO.position = new Vector3(deathSpinnerGO.position.x, Mathf.Lerp(startY, startY + endYUp, verticalLerp), deathSpinnerGO.position.z);
                // The rise factor runs to 1.5, but Lerp clamps at 1, so at speed 5.5 the member
                // rises for about 0.18 s and holds for about 0.09 s. The drop runs at a quarter of
                // that speed, about 0.73 s, so the sideways move is only near 0.4 (5 units) when
                // the fall ends.
                if(verticalLerp >= 1.5f) {
                    verticalLerp = 0f;
                    doneUp = true;
                }
            } else {
                verticalLerp += Timing.DeltaTime * (vSpd * 0.25f);
                deathSpinnerGO.position = new Vector3(deathSpinnerGO.position.x, Mathf.Lerp(startY + endYUp, startY + endYDown, verticalLerp), deathSpinnerGO.position.z);
                if(verticalLerp >= 1f)
                    doneDown = true;
            }

            yield return 0f;
        }
        // Ends the death spin and hides the member once the drop completes.
        Timing.KillCoroutines(spinTag);
        HideDoge();
    }

    private void HideDoge() {
        Timing.KillCoroutines(fallTag);
        // Pushes the base sprite far behind others and restores normal scale for the next
        // PrepareDoge.
        sprite.sortingOrder = -999;
        transform.localScale = Vector3.one;
        if(animatedDogeSprite != null)
            Destroy(animatedDogeSprite);
    }

    /// <summary>
    /// Restarts the charge squish from normal scale; it is bound to both the start-charge and
    /// cancel-charge events.
    /// </summary>
    private void Charge() {
        Timing.KillCoroutines(squishTag);
        transform.localScale = Vector3.one;
        Timing.RunCoroutine(_Charge(), squishTag);
    }

    private IEnumerator<float> _Charge() {
        Vector3 chargeScale = new Vector3(1.1f, 0.9f, 1f);
        float chargeTime = 0.175f;
        int curLoop = 0;
        int maxLoop = 5;
        float chargeXPerLoop = 0.06f;
        float chargeYPerLoop = 0.065f;
        float chargeTimePerLoop = 0.02f;

        while(true) {
            // Each loop squashes wider, flatter and faster. Example: loop 0 goes toward (1.04,
            // 0.965) and back from (1.1, 0.9) in 0.175 s; loop 5 uses (1.34, 0.64) and (1.4,
            // 0.575) in 0.075 s.
            Vector3 oldCharge = new Vector3(chargeScale.x + (curLoop - 1) * chargeXPerLoop, chargeScale.y - (curLoop - 1) * chargeYPerLoop, chargeScale.z);
            Vector3 newCharge = new Vector3(chargeScale.x + curLoop * chargeXPerLoop, chargeScale.y - curLoop * chargeYPerLoop, chargeScale.z);
            float newChargeTime = chargeTime - curLoop * chargeTimePerLoop;
            transform.localScale = Vector3.one;
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleTo(transform, oldCharge, newChargeTime * 0.5f, squishTag), squishTag));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleFrom(transform, newCharge, newChargeTime * 0.5f, squishTag), squishTag));

            // Clamping at maxLoop holds the deepest, fastest squish until the coroutine is killed.
            curLoop = Mathf.Clamp(curLoop + 1, 0, maxLoop);
        }
    }

    /// <summary>
    /// Matches the jump event's signature; the charge ratio is ignored.
    /// </summary>
    private void CancelCharge(float chargeRatio) {
        CancelCharge();
    }

    /// <summary>
    /// Killing squishTag also ends any idle bounce or squash.
    /// </summary>
    private void CancelCharge() {
        Timing.KillCoroutines(squishTag);
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Spin input and wall bounces squash only the front member.
    /// </summary>
    private void Boing(bool toBoost) {
        if(id != activeDogeID)
            return;

        Boing();
    }

    /// <summary>
    /// A follow bounce squashes only the member it names.
    /// </summary>
    private void Boing(int dogeID) {
        if(id != dogeID)
            return;
            
        Boing();
    }

    private void Boing(Vector2 force) {
        if(id != activeDogeID)
            return;

        Boing();
    }

    /// <summary>
    /// A party hit squashes every member.
    /// </summary>
    private void Boing(bool finalDoge, bool toPrevPos) {
        Boing();
    }

    /// <summary>
    /// A single squash from (1.3, 0.8) over 0.2 s. It replaces any charge or idle loop, and
    /// BoingForever must restart the idle loop.
    /// </summary>
    private void Boing() {
        Vector3 squash = new Vector3(1.3f, 0.8f, 1f);
        float squashTime = 0.2f;
        Timing.KillCoroutines(squishTag);
        transform.localScale = Vector3.one;
        Timing.RunCoroutine(Auto.ScaleFrom(transform, squash, squashTime, squishTag), squishTag);
    }

    private void BoingForever(int dogeID) {
        // Runs only for the named member, and only while activeDogeID is at least that id.
        if(id != dogeID || activeDogeID < dogeID)
            return;
        
        BoingForever();
    }

    /// <summary>
    /// Landing restarts the idle loop on the front member only.
    /// </summary>
    private void BoingForever(float distance) {
        if(id != activeDogeID)
            return;
            
        BoingForever();
    }

    /// <summary>
    /// The idle loop runs under squishTag, so Boing, Charge and CancelCharge all stop it.
    /// </summary>
    private void BoingForever() {
        Timing.RunCoroutine(_BoingForever(), squishTag);
    }

    private IEnumerator<float> _BoingForever() {
        Vector2 delay = new Vector2(3f, 7f);
        Vector3 boing = new Vector3(1.1f, 0.9f, 1f);
        float boingTime = 0.2f;

        // Bounces once, then waits a random 3 to 7 seconds before the next bounce.
        while(true) {
            transform.localScale = Vector3.one;
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleFrom(transform, boing, boingTime, squishTag), squishTag));
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(delay.x, delay.y));
        }
    }
}
