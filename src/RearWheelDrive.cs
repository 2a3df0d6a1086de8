using UnityEngine;

public class RearWheelDrive : MonoBehaviour
{

    private WheelCollider[] wheels;
    public GameObject wheelShape;

    public float maxAngle = 30f;
    public float maxTorque = 300f;

    // Find all the WheelColliders down in the hierarchy.
    public void Start()
    {
        wheels = GetComponentsInChildren<WheelCollider>();

        for (int i = 0; i < wheels.Length; ++i)
        {
            var wheel = wheels[i];

            // Create wheel shapes only when needed.
            if (wheelShape != null)
            {
                // Each spawned wheel shape becomes a child of its collider; Update later reads
                // child 0 as that shape.
                var ws = GameObject.Instantiate(wheelShape);
                ws.transform.parent = wheel.transform;
            }
        }
    }

    // This is a really simple approach to updating wheels.
    // We simulate a rear wheel drive car and assume that the
    // car is perfectly symmetric at local zero.This helps us to
    // figure out which wheels are front ones and which are rear.
    public void Update()
    {
        float angle = maxAngle * Input.GetAxis("Horizontal");
        float torque = maxTorque * Input.GetAxis("Vertical");

        foreach (WheelCollider wheel in wheels)
        {
            // A simple car where front wheels steer while rear ones drive.
            if (wheel.transform.localPosition.z > 0) wheel.steerAngle = angle;
            if (wheel.transform.localPosition.z < 0) wheel.motorTorque = torque;

            // Update visual wheels if any.
            if (wheelShape)
            {
                Quaternion q;
                Vector3 p;
                wheel.GetWorldPose(out p, out q);

                // Assume that the only child of the wheelcollider is the wheel shape.
                // Ex:
                // WheelCollider_Front
                //  P0 WheelShape_Front
                Transform shapeTransform = wheel.transform.GetChild(0);
                shapeTransform.position = p;
                shapeTransform.rotation = q;
            }
        }
    }
}
