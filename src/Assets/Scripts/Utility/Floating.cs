/*
 * Drifts an object along a looping list of waypoints while a child named "model" bobs up and down
 * and tumbles. Start caches the model and its simpleRotate, starts ChangeRotateVar, and enables
 * the bobbing after a random delay so separate instances fall out of step. Every second the
 * coroutine picks a direction of change, -1, 0 or 1, for each rotation axis. Update applies those
 * directions to the simpleRotate speeds, steers toward the current waypoint, varies moveSpeed at
 * each waypoint and lifts the object when it sinks below waterHeight.
 */
using UnityEngine;
using System.Collections;

public class Floating : MonoBehaviour {

    /// <summary>
    /// Phase of the bobbing sine, advanced at multiply per second.
    /// </summary>
    float count;
    public float multiply = 1;
    public float frequency = 1;
    public float moveSpeed = 1;

    bool isFloating;

    Transform myModelTransform;


    public Transform[] waypoints;
    public int currentWaypointNumber;

    float rotatingMultiplier = 0.2f;

    simpleRotate mySimpleRotate;

    Vector3 rotateVar;

    /// <summary>
    /// The speed that random changes stay around; captured in Start.
    /// </summary>
    float baseMoveSpeed;

    // Use this for initialization
    IEnumerator Start()
    {
        // These lines run before the first yield, so the references exist before the first Update;
        // steering and tumbling start at once, and only bobbing waits for isFloating.
        myModelTransform = transform.FindChild("model");
        mySimpleRotate = myModelTransform.GetComponent<simpleRotate>();
        baseMoveSpeed = moveSpeed;
        StartCoroutine(ChangeRotateVar());
        yield return new WaitForSeconds(Random.Range(0, 10f / multiply));
        isFloating = true;

    }

    void Update()
    {
        if (isFloating)
        {
            // The threshold scales with multiply just as count's growth does, so a reset is
            // allowed after about 600 seconds whatever multiply is, e.g. multiply 2 reaches 1200
            // after 600 s.
            if (count > 600 * multiply)
            {
                // It resets only when the model is near its rest height, so snapping it to zero
                // does not cause a visible jump.
                if (Mathf.Abs(myModelTransform.localPosition.y) < 0.1f)
                {
                    myModelTransform.localPosition = Vector3.zero;
                    count = 0;
                }
            }
            count += Time.deltaTime * multiply;
            float _tSinValue = Mathf.Sin(count);
            // Moving at a speed of sin(count) makes the height swing back and forth around its
            // start, not drift away.
            myModelTransform.Translate(Vector3.up * _tSinValue * frequency * Time.deltaTime, Space.World);
        }

        mySimpleRotate.rotateSpeedX += rotateVar.x * moveSpeed * Time.deltaTime;
        mySimpleRotate.rotateSpeedY += rotateVar.y * moveSpeed * Time.deltaTime;
        mySimpleRotate.rotateSpeedZ += rotateVar.z * moveSpeed * Time.deltaTime;


        Vector3 _tV = transform.position;
        // The object's height is dropped before aiming, so the heading is taken from ground level.
        _tV.y = 0;
        Quaternion _tQuaternion = Quaternion.LookRotation(waypoints[currentWaypointNumber].transform.position - _tV);
        transform.rotation = Quaternion.Lerp(transform.rotation, _tQuaternion, moveSpeed * rotatingMultiplier * Time.deltaTime);
        transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);


        // A waypoint counts as reached within 1 unit, measured from the flattened position, so a
        // waypoint's own height also counts toward the distance.
        if (Vector3.Distance(_tV, waypoints[currentWaypointNumber].transform.position) < 1)
        {
            currentWaypointNumber++;
            if (currentWaypointNumber == waypoints.Length)
            {
                currentWaypointNumber = 0;
            }
            // Random.Range(-1, 2) on ints gives -1, 0 or 1, so the speed moves by 10% of base,
            // e.g. base 5 changes in steps of 0.5.
            moveSpeed += Random.Range(-1, 2) * baseMoveSpeed * 0.10f;
            // With base 5, four steps up give 7, which is 2 away and over the 1.5 limit, so the
            // speed goes back to 5.
            if (Mathf.Abs(moveSpeed - baseMoveSpeed) > baseMoveSpeed * 0.3f)
            {
                moveSpeed = baseMoveSpeed;
            }
        }

        // Below this height the object climbs 1 unit per second in world space.
        if (transform.position.y < waterHeight)
            transform.Translate(Vector3.up * Time.deltaTime, Space.World);
    }

    float waterHeight = -7;

    IEnumerator ChangeRotateVar()
    {
        while (true)
        {
            // With moveSpeed 1 each axis speed is held within about ±10; past that the direction
            // is forced back toward zero.
            float maxRotateSpeed = moveSpeed * 10;
            if (mySimpleRotate.rotateSpeedX > maxRotateSpeed)
            {
                rotateVar.x = -1;
            }
            else if (mySimpleRotate.rotateSpeedX < -maxRotateSpeed)
            {
                rotateVar.x = 1;
            }
            else
            {
                rotateVar.x = Random.Range(-1, 2);
            }

            if (mySimpleRotate.rotateSpeedY > maxRotateSpeed)
            {
                rotateVar.y = -1;
            }
            else if (mySimpleRotate.rotateSpeedY < -maxRotateSpeed)
            {
                rotateVar.y = 1;
            }
            else
            {
                rotateVar.y = Random.Range(-1, 2);
            }

            if (mySimpleRotate.rotateSpeedZ > maxRotateSpeed)
            {
                rotateVar.z = -1;
            }
            else if (mySimpleRotate.rotateSpeedZ < -maxRotateSpeed)
            {
                rotateVar.z = 1;
            }
            else
            {
                rotateVar.z = Random.Range(-1, 2);
            }

            yield return new WaitForSeconds(1);
        }
    }
}
