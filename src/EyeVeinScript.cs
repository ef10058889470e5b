/*
 * Stretches a vein sprite from its own local position to the eye each frame: it turns to face the
 * eye and sets its x-scale to the distance, keeping y and z from Start. The angle is mirrored when
 * the rabbit looks left, and the two setters move the anchor 0.72 units left or back.
 */
using UnityEngine;

public class EyeVeinScript : MonoBehaviour {

    RabbitControllerScript Rabbit;
	public Transform eye;
    Vector3 normScale;
    Vector3 defaultPos;
    Vector3 leftPos;

    void Start () {
        normScale = gameObject.transform.localScale;
        Rabbit = FindObjectOfType<RabbitControllerScript>();
        defaultPos = gameObject.transform.localPosition;
        leftPos = new Vector3(defaultPos.x - 0.72f, defaultPos.y, defaultPos.z);
    }

    void Update() {
        Vector2 distVec = (eye.localPosition) - gameObject.transform.localPosition;
        float dirAngle = Mathf.Atan2(distVec.y, distVec.x) * Mathf.Rad2Deg;

        if (Rabbit.lookDirLeft) {
            dirAngle *= -1f;
        }

        gameObject.transform.rotation = Quaternion.AngleAxis(dirAngle, Vector3.forward);

        float dist = Vector3.Distance(eye.localPosition, gameObject.transform.localPosition);
        gameObject.transform.localScale = new Vector3(dist, normScale.y, normScale.z);
    }

    public void SetLeftPositionPoint() {
        gameObject.transform.localPosition = leftPos;
    }

    public void SetDefaultPos() {
        gameObject.transform.localPosition = defaultPos;
    }
}
