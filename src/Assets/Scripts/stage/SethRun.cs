/*
 * Controls a guide character that walks the player along a chain of sibling CatWaypoint objects.
 * Once StartChase is set, Update speeds it up when the player is close and chooses run, idle or
 * sit animation codes from the agent's velocity. Within 1 unit of the current waypoint, Update
 * starts the coroutine named by that waypoint's eventName. Every Evt_ coroutine calls
 * SetNextWaypoint and clears isPlayingEvent, which lets Update trigger the next waypoint's event.
 * PlayHighlight pulses a highlight and spawns an on-screen marker pointing at the character. The
 * goal event runs a ten-second proximity countdown that ends in success or Despair.
 */
using UnityEngine;
using System.Collections;

public class SethRun : MonoBehaviour {

 // private/////////////////////////////////////////////////////////////////////////////////////

    private NavMeshAgent myNavMeshAgent;
    private Animator myAnimator;

    /// <summary>
    /// Start overwrites this with the agent's configured speed, so 3 only applies before Start.
    /// </summary>
    private float moveSpeedBase = 3f;
	
        /// <summary>
        /// While true, Update does not call StartEvent, even though the character stays within 1
        /// unit of the waypoint for many frames.
        /// </summary>
        private bool isPlayingEvent;

	private shooterRoot shrt;
    /// <summary>
    /// While set, Update leaves the animator code alone. PlayAnimation clears it after its
    /// duration, and a negative duration leaves clearing to the caller.
    /// </summary>
    private bool animationIsOutControl;
    private bool isSit;

	// public//////////////////////////////////////////////////////////////////////////////////////////
    public GameObject myTrigger;
    public bool StartSit;
    [HideInInspector]
    public MeshRenderer highlight;

	public bool StartChase;

    public CatWaypoint toWaypoint;

    public GameObject[] specialEffect;

    public string[] texts;
    public AudioClip[] audioClips;

    /// <summary>
    /// Zero selects the chat line in Evt_Test_Chat and skips the extra wait in Evt_Test_Fast.
    /// </summary>
    public int missCatCount;

	void Start () {
        myNavMeshAgent = GetComponent<NavMeshAgent>();
        myAnimator = GetComponentInChildren<Animator>();

        shrt = theOne.oneThis.oneShooterRoot;

        moveSpeedBase = myNavMeshAgent.speed;

        // Chase is forced off whatever the inspector says, so Update does nothing until another
        // script sets StartChase.
        StartChase = false;

        if(StartSit)
            myAnimator.SetInteger("codeNumber", 20);
    }

    public void DoSpecialEffect(int index) {
        GameObject go = Instantiate(specialEffect[index], transform.position, transform.rotation) as GameObject;
        go.SetActive(true);
    }

    public void DoSound(int index) {
        shrt.myAudio_effect.PlayOneShot(audioClips[index]);
    }

    public ShootableObject myShootalbleObject;
    public void SetShootableLocked(bool OnOff) {
        if (myShootalbleObject != null)
            myShootalbleObject.isShootOnlyLocked = OnOff;
    }
	void Update () {
        if (!StartChase)
            return;

        float tempDistance = shrt.DistanceToPlayer(transform.position);
        if ( tempDistance < 5f) {
            // Within 5 units, the speed rises by the shortfall. A player 2 units away gives base +
            // 3.
            myNavMeshAgent.speed = moveSpeedBase + (5f - tempDistance);
        }
        else {
            myNavMeshAgent.speed = moveSpeedBase;
        }
		Debug.Log("Update");
        if (!animationIsOutControl) {
            // Above 0.4 the run code 11 is used. Below it, the code is sit (20) or idle (10)
            // depending on isSit.
            if (myNavMeshAgent.velocity.magnitude > 0.4f) {
                isSit = false;
                myAnimator.SetInteger("codeNumber", 11);
            }
            else {
                if(isSit)
                    myAnimator.SetInteger("codeNumber", 20);
                else 
                    myAnimator.SetInteger("codeNumber", 10);
            }
        }

        if (!isPlayingEvent && toWaypoint != null) {
            float tempdis = Vector3.Distance(transform.position, toWaypoint.transform.position);
            if ( tempdis < 1f) {
                StartEvent();
            }
        }
	}
    /// <summary>
    /// Fetches the animator on demand, so this works even if it is called before Start.
    /// </summary>
    public void SetAnimation(int number) {
        if (myAnimator == null)
            myAnimator = GetComponentInChildren<Animator>();

        myAnimator.SetInteger("codeNumber", number);
    }


    /// <summary>
    /// highlight is hidden from the inspector and must be assigned by another script. Each cycle
    /// spawns a marker, shows the highlight for 0.2 s, hides it for 0.1 s, fades it over 0.4 s and
    /// pauses 0.3 s. The loop runs until the coroutine is stopped or the object is destroyed.
    /// </summary>
    public IEnumerator PlayHighlight() {
        Color color = highlight.material.GetColor("_TintColor");
        highlight.enabled = true;
        while (true) {
            Presence();

            highlight.enabled = true;

            yield return new WaitForSeconds(0.2f);

            highlight.enabled = false;

            yield return new WaitForSeconds(0.1f);

            highlight.enabled = true;
            float duration = 0.4f;
            float progress = 0;
            while (progress < duration) {
                color.a = 0.5f * (duration - progress) / duration;
                highlight.material.SetColor("_TintColor", color);
                yield return null;
                progress += Time.deltaTime;
            }
            highlight.enabled = false;
            color.a = 0.5f;
            highlight.material.SetColor("_TintColor", color);

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Places a yellow marker under the main camera at local depth 1, offset from screen centre
    /// toward this character's screen position. The offset is clamped to a small box.
    /// </summary>
    void Presence() {
        Vector3 vScr1 = Camera.main.WorldToScreenPoint(transform.position); //카메라 위치에 따른 조정
        vScr1.z = 0;

        Vector3 vScrCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        Vector3 V_tempDis3 = (vScr1 - vScrCenter);
        float f_tempDis = V_tempDis3.magnitude;

        float ClampRange = 0.17f;
        float ClampX = V_tempDis3.x;
        float AbsX = Mathf.Abs(ClampX);
        float ClampY = V_tempDis3.y;
        float AbsY = Mathf.Abs(ClampY);
        // Mostly vertical offset: Y becomes ±1 and X the matching fraction, both scaled by 0.17.
        // Example: offset (50, 200) gives X = 0.0425 and Y = 0.17.
        if (AbsY > AbsX) {
            ClampX = ClampX / AbsY;
            if (ClampY > 0) {
                ClampY = 1;
            }
            else {
                ClampY = -1;
            }
            ClampX *= ClampRange;
            ClampY *= ClampRange;
        }
        else{
            // Mostly horizontal offset: X becomes ±1, and both axes are scaled by 0.17 times the
            // aspect ratio. If Y then exceeds 0.17, both are shrunk together. Example: on 16:9
            // with offset (200, 150), X = 0.302 and Y = 0.227. Rescaling by 0.75 gives X = 0.227
            // and Y = 0.17.
            ClampY = ClampY / AbsX;
            if (ClampX > 0) {
                ClampX = 1;
            }
            else {
                ClampX = -1;
            }

            ClampX *= ClampRange * Screen.width / Screen.height; ;
            ClampY *= ClampRange * Screen.width / Screen.height; ;

            AbsY = Mathf.Abs(ClampY);
            if (AbsY > ClampRange) {
                float rate3 = ClampRange / AbsY;
                ClampY *= rate3;
                ClampX *= rate3;
            }
        }

        GameObject go = Instantiate(theOne.oneThis.effects[5]) as GameObject;
        go.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", Color.yellow);
        go.transform.parent = Camera.main.transform;
        go.transform.localScale = Vector3.one * 0.02f;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = new Vector3(ClampX, ClampY, 1f);

        Vector3 Tempper = Camera.main.WorldToScreenPoint(go.transform.position); //카메라
        Tempper.z = 0;
    }

    /// <summary>
    /// Advances to the next sibling under the same parent and returns its position. Past the last
    /// sibling it nulls toWaypoint and returns Vector3.zero, which stops Update from triggering
    /// further events, and callers then send the agent toward the world origin.
    /// </summary>
    private Vector3 SetNextWaypoint() {
        if (toWaypoint == null) {
            Debug.Log("error");
            return Vector3.zero;
        }
        Transform parent = toWaypoint.transform.parent;

        int index = toWaypoint.transform.GetSiblingIndex();

        index++;

        if (index < parent.childCount){
            Transform child = parent.GetChild(index);

            toWaypoint = child.GetComponent<CatWaypoint>();

			Debug.Log("toWaypoint No = "+index);

            return toWaypoint.transform.position;
        }
        else{
            toWaypoint = null;
			Debug.Log("toWaypoint = Null");

            return Vector3.zero;
        }
    }

    /// <summary>
    /// Height is dropped, so the character turns only around the vertical axis.
    /// </summary>
    private Vector3 DirectionTo(Vector3 toPosition) {
        Vector3 direction = toPosition - transform.position;
        direction.y = 0;
        direction.Normalize();
        return direction;
    }

    public void MoveTo(Vector3 toPosition) {
        myNavMeshAgent.enabled = true;
        myNavMeshAgent.SetDestination(toPosition);
    }

    public void TurnTo(Vector3 toPosition) {
        StartCoroutine(RotateTo(DirectionTo(toPosition), 400f, 0.5f));
    }

    /// <summary>
    /// Turns at up to 400 degrees per second for the given time. Agent rotation is switched off and
    /// left off, and the event coroutines turn it back on.
    /// </summary>
    IEnumerator RotateTo(Vector3 toDirection, float rotateSpeed, float duration) {

        myNavMeshAgent.updateRotation = false;

        Quaternion toRotation = Quaternion.LookRotation(toDirection);

        float progress = 0;

        while (progress < duration) {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, rotateSpeed * Time.deltaTime);
            yield return null;
            progress += Time.deltaTime;
        }
    }

    /// <summary>
    /// Speed is interpolated each frame and then set exactly to toSpeed at the end. A non-positive
    /// duration logs and leaves the speed unchanged.
    /// </summary>
    IEnumerator LerpSpeed(float fromSpeed, float toSpeed, float duration) {
        if (duration <= 0) {
            Debug.Log("error");
            yield break;
        }
        float progress = 0;
        while (progress < duration) {
            myNavMeshAgent.speed = Mathf.Lerp(fromSpeed, toSpeed, progress / duration);
            yield return null;
            progress += Time.deltaTime;
        }
        myNavMeshAgent.speed = toSpeed;
    }

    void HitByGun() {

    }

    void HitByExplosion() {

    }

    void HitByLaser() { 

    }

    /// <summary>
    /// With a negative duration the coroutine returns immediately and control stays locked until
    /// the caller clears animationIsOutControl, as Evt_Test_Chat does.
    /// </summary>
    IEnumerator PlayAnimation(int codeNumber, float duration) {
        animationIsOutControl = true;
        myAnimator.SetInteger("codeNumber", codeNumber);

        if (duration >= 0) {
            yield return new WaitForSeconds(duration);
            animationIsOutControl = false;
        }
    }

    /// <summary>
    /// Disables the agent and plays code 36 for 1.4 s. It then moves the root horizontally to where
    /// the animation left the model, keeping the root's height, and puts the model there so the
    /// next motion starts from that spot.
    /// </summary>
    IEnumerator JumpUp() {
        myNavMeshAgent.enabled = false;
        yield return StartCoroutine(PlayAnimation(36, 1.4f));

        Vector3 modelPosition = myAnimator.transform.GetChild(0).position - myAnimator.transform.up * 0.357f + myAnimator.transform.forward * 0.291f;
        Vector3 temp = modelPosition;
        temp.y = transform.position.y;

        transform.position = temp;

        myAnimator.transform.position = modelPosition;
    }

    /// <summary>
    /// Does the same snap after code 37, then recentres the model under the root and re-enables the
    /// agent after a 0.2 s settle.
    /// </summary>
    IEnumerator JumpDown() {
        yield return StartCoroutine(PlayAnimation(37, 1.4f));

        Vector3 modelPosition = myAnimator.transform.GetChild(0).position - myAnimator.transform.up * 0.357f + myAnimator.transform.forward * 0.291f;
        Vector3 temp = modelPosition;
        temp.y = transform.position.y;
        transform.position = temp;

        myAnimator.transform.position = modelPosition;

        yield return new WaitForSeconds(0.2f);

        myAnimator.transform.localPosition = Vector3.zero;

        myNavMeshAgent.enabled = true;//이위치에 넣어도됨
    }


    private GameObject go_Evt;
    /// <summary>
    /// Called only from Update, which has already checked toWaypoint. An empty eventName returns
    /// without setting isPlayingEvent, so the error repeats every frame while the character stays
    /// nearby. The name is started as a coroutine, so it must match one of the Evt_ methods.
    /// </summary>
    void StartEvent() {
        if (string.IsNullOrEmpty(toWaypoint.eventName)) {
            Debug.Log("error : no eventName");
            return;
        }

        shrt.isAutoPlaySkipping = false;

        go_Evt = toWaypoint.go;


        isPlayingEvent = true;

        if (toWaypoint.eventName != string.Empty) {
            StartCoroutine(toWaypoint.eventName);
        }
        else {
            myNavMeshAgent.SetDestination(SetNextWaypoint());
            isPlayingEvent = false;
        }
    }


    /// <summary>
    /// Loads the text table from TextDatas/Base2. Later events read entries 41, 42 and 44, so the
    /// table needs at least 45 strings.
    /// </summary>
    IEnumerator Evt_Test_Start() {
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        yield return new WaitForSeconds(1f);
        myNavMeshAgent.enabled = true;
        StartCoroutine("PlayHighlight");
        myNavMeshAgent.updateRotation = true;
        myNavMeshAgent.SetDestination(SetNextWaypoint());
        isPlayingEvent = false;
    }

    /// <summary>
    /// Turns toward the player, holds the sit code 20 indefinitely and plays a sound. The chat line
    /// appears only when missCatCount is 0, and after about 4 s animation control is handed back
    /// before moving on.
    /// </summary>
    IEnumerator Evt_Test_Chat() {
        myNavMeshAgent.updateRotation = false;
        yield return StartCoroutine(RotateTo(shrt.DirectionToPlayer(transform.position), 400f, 0.5f));
        StartCoroutine(PlayAnimation(20, -1));
        audio.PlayOneShot(audioClips[0]);
        if (missCatCount == 0) {
            yield return StartCoroutine(shrt.Chat(texts[44], 1f));
        }
        else {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(3f);
        animationIsOutControl = false;
        myNavMeshAgent.updateRotation = true;
        myNavMeshAgent.SetDestination(SetNextWaypoint());
        isPlayingEvent = false;
    }

    IEnumerator Evt_Test_Wait() {
        yield return StartCoroutine(RotateTo(shrt.moveDirection, 400f, 0.1f));
        // Polls every 0.2 s until the player comes within 6 units.
        while(shrt.DistanceToPlayer(transform.position) > 6f) {
            yield return new WaitForSeconds(0.2f);
        }
        myNavMeshAgent.updateRotation = true;
        myNavMeshAgent.SetDestination(SetNextWaypoint());
        isPlayingEvent = false;
    }

    IEnumerator Evt_Test_None() {
        yield return StartCoroutine(RotateTo(shrt.moveDirection, 400f, 0.1f));
        myNavMeshAgent.updateRotation = true;
        myNavMeshAgent.SetDestination(SetNextWaypoint());
        isPlayingEvent = false;
    }

    /// <summary>
    /// The destination is set first, so the character already moves while its speed ramps to 4 over
    /// 1 s. It then runs at 3 for 1 s (2 s if missCatCount is nonzero) before base speed is
    /// restored.
    /// </summary>
    IEnumerator Evt_Test_Fast() {
        myNavMeshAgent.SetDestination(SetNextWaypoint());

        yield return StartCoroutine(LerpSpeed(moveSpeedBase, 4f, 1f));
        myNavMeshAgent.speed = 3f;

        yield return new WaitForSeconds(1f);

        if (missCatCount == 0) {
        }
        else {
            yield return new WaitForSeconds(1f);
        }
        myNavMeshAgent.speed = moveSpeedBase;
        isPlayingEvent = false;
    }

    IEnumerator Evt_Test_Slow() {
        myNavMeshAgent.SetDestination(SetNextWaypoint());

        // Lerping from 3 to 3 just holds the speed at 3 for 1 s.
        yield return StartCoroutine(LerpSpeed(3f, 3f, 1f)); //nothing for looks
        myNavMeshAgent.speed = moveSpeedBase;
        isPlayingEvent = false;
    }

    /// <summary>
    /// After the countdown, waits until shrt.MobSpawnQueue is nonzero before leading on.
    /// </summary>
    IEnumerator Evt_Test_Goal() {
        yield return new WaitForSeconds(1f);
        myTrigger.SetActive(false);
        yield return StartCoroutine(FinalCountDown());
        while (shrt.MobSpawnQueue == 0) {
            yield return new WaitForSeconds(0.2f);
        }
        myNavMeshAgent.updateRotation = true;
        myNavMeshAgent.SetDestination(SetNextWaypoint());
        isPlayingEvent = false;
    }

    /// <summary>
    /// Advances the waypoint, so toWaypoint becomes the next sibling or null, then destroys this
    /// character after a 1 s pause.
    /// </summary>
    IEnumerator Evt_Test_End() {
        yield return new WaitForSeconds(1f);
        SetNextWaypoint();
        isPlayingEvent = false;
        Destroy(gameObject);
    }

    private void OnDestroy() {
    }

    /// <summary>
    /// Makes up to 10 checks, 1 s apart. If the player is within 8 units, the Golem's box collider
    /// is enabled and the countdown ends. Otherwise each step shows the seconds left in front of
    /// texts[42]. After all 10 misses it shows texts[41] and starts Despair.
    /// </summary>
    IEnumerator FinalCountDown() {
        myTrigger.SetActive(false);
        yield return new WaitForSeconds(1f);
        bool Cleared = false;
        for (int i = 0; i < 10; i++) {
            if (shrt.DistanceToPlayer(transform.position) < 8) {
                Cleared = true;
                BoxCollider bc = GameObject.Find("Golem").GetComponent<BoxCollider>();
                bc.enabled = true;
                yield break;
            }

            // Example: on step i = 3 the message begins with 7.
            shrt.StartPopUpMessage((10-i) + texts[42], 0.3f, 1);
            yield return new WaitForSeconds(1f);
        }

        if (Cleared) {
            BoxCollider bc = GameObject.Find("Golem").GetComponent<BoxCollider>();
            bc.enabled = true;
        }
        else {
            shrt.StartPopUpMessage(texts[41], 1f, 2);
            shrt.StartCoroutine("Despair");
        }
    }
}
