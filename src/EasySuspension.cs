using UnityEngine;
using System;


[ExecuteInEditMode]
public class EasySuspension : MonoBehaviour
{
    [Range(0.0f, 20.0f)]
    public float naturalFrequency = 10f;

    [Range(0.0f, 3.0f)]
    public float dampingRatio = 0.8f;

    [Range(-1.0f, 1.0f)]
    public float forceShift = 0.03f;

    //setSuspensionDistance: automatically set wheel suspension distance proportional
    //to mass when targetPosition is not 0.
    public bool setSuspensionDistance = true;

    private void Update()
    {
        foreach (WheelCollider wc in GetComponentsInChildren<WheelCollider>())
        {
            JointSpring spring = wc.suspensionSpring;

            //setup spring constant using a natural frequency
            spring.spring = Mathf.Pow(Mathf.Sqrt(wc.sprungMass) * naturalFrequency, 2);

            //setup damper constant imitating the behaviour of simple spring-damper system
            spring.damper = 2.0f * dampingRatio * Mathf.Sqrt(spring.spring * wc.sprungMass);

            wc.suspensionSpring = spring;

            //force app distance from wheel center
            Vector3 extents = wc.transform.position;
            extents = transform.InverseTransformPoint(wc.transform.position);

            // Puts the force application point near the body's centre of mass, which reduces body
            // roll, then moves it by forceShift.
            float forceAppPointDistance = GetComponent<Rigidbody>().centerOfMass.y - extents.y + wc.radius;

            wc.forceAppPointDistance = forceAppPointDistance - forceShift;

            if (spring.targetPosition > 0 && setSuspensionDistance)
            {
                // Sets the suspension travel so the static load sag m·g/k lands at targetPosition.
                // Skipped when targetPosition is 0, which would divide by zero.
                wc.suspensionDistance = wc.sprungMass * Physics.gravity.magnitude / (spring.targetPosition * spring.spring);
            }
        }
    }
}
