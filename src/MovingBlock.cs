/*
 * Moves the block around its starting local position, adding curve-scaled steps on each axis and
 * reversing an axis once the new position lies beyond its distance from the start. Every
 * FixedUpdate starts a new coroutine whose move runs at once; the trailing wait only ends that
 * coroutine and delays nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingBlock : MonoBehaviour {
    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public float movingDistanceX = 5;
    public float movingDistanceY = 5;
    public float movingSpeedCoeffX = 0.5f;
    public float movingSpeedCoeffY = 0.5f;
    public float waitTime = 0.04f;

    bool isMovingUP;
    bool isMovingLeft;

    Vector2 startPosition;

    void Start () {
        startPosition = gameObject.transform.localPosition;
	}
		
	void FixedUpdate () {
        StartCoroutine(moveObstacle());
	}

    IEnumerator moveObstacle()
    {
        float valueX = 0;
        float valueY = 0;
        float time = Time.time;

        // Curves are sampled at game time, so the step size follows the curve over time, not the
        // distance travelled.
        valueY = curveY.Evaluate(time);

        if (isMovingUP)
        {
            valueY *= movingSpeedCoeffY;
        }
        else
        {
            valueY *= -movingSpeedCoeffY;
        }

        valueX = curveX.Evaluate(time);

        if (isMovingLeft)
        {
            valueX *= movingSpeedCoeffX;
        }
        else
        {
            valueX *= -movingSpeedCoeffX;
        }

        float newTransformValueX = gameObject.transform.localPosition.x + valueX;
        float newTransformValueY = gameObject.transform.localPosition.y + valueY;


        // The direction flips, but the out-of-range position is still applied below, so the block
        // passes the distance by one step before turning back.
        if (Mathf.Abs(startPosition.x - newTransformValueX) > movingDistanceX)
        {
            isMovingLeft = !isMovingLeft;
        }

        if (Mathf.Abs(startPosition.y - newTransformValueY) > movingDistanceY)
        {
            isMovingUP = !isMovingUP;
        }

        gameObject.transform.localPosition = new Vector2(newTransformValueX, newTransformValueY);

        yield return new WaitForSeconds(waitTime);
    }

}
