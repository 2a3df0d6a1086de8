using UnityEngine;

/// <summary>
/// Truck drive model: reads mouse input each frame, derives speed, engine rpm and gear, and applies
/// steering, brake and motor torque to the wheel colliders.
/// </summary>
public class DORVENIX_Physics : MonoBehaviour
{
    private Rigidbody myRigidyBody;
    public WheelCollider[] wheels;
    public Transform[] rodas;

    public Transform posEixoFrente;
    public Transform posEixoTras;
    private bool subida;
    public float maxAngle = 30f;
    public float angleInput;
    public Axle rodasFrente;
    public Axle rodasTras;
    public Axle[] outrasRodas;
    private float mTorque;

    public GameObject wheelShape; //Opcional
    public float[] gearRatios; //Marchas

    public float[] maxSpeedGear; //Max speed: marcha atual
    public int gear;
    public float finalDriveRatio;
    public float rpm;
    public float myRpm;
    public float currentTorque;
    public float speed;
    public float speedRoda;
    private float timeMarchas;
    public WheelCollider wheelRpm;

    public AudioSource somMotor;
    private bool changingGear;

    public Transform cog;
    public float angle;
    public SmokeDORVENIX smoke;
    private float tempoVerSubida;

    public float maxTorque = 300f;
    public float decreaseTorque = 10f;
    public float tempoIncreaseTorque = 10f;
    public float minRpm = 500f; //idle (tamborilar)
    public float maxRpm = 2500;
    public float maxSpeed = 130f;
    public bool automatic = true;
    public int shiftUpRpm = 1500;
    public int shiftUpRpmSubida = 1950;
    public int shiftDownRpm = 900;
    public float timeShifting = 0.5f; //Changing gear time
    public float torqueFreio = 1000;
    public float tempoCentraliza = 0.3f;
    public float maxAngularDrag = 0.2f;
    public float minDrag = 0.03f;
    public float maxDrag = 0.2f;

    // Start is called before the first frame update
    public void Start()
    {
        myRigidyBody = GetComponent<Rigidbody>();
        myRigidyBody.centerOfMass = cog.localPosition;

        for (int i = 0; i < gearRatios.Length; i++)
        {
            // Top speed reachable in each gear, e.g. maxSpeed 130 with ratio 5 gives 26 km/h.
            // maxSpeedGear must be at least as long as gearRatios, and a zero ratio gives
            // infinity.
            maxSpeedGear[i] = Mathf.Abs((maxSpeed / (gearRatios[i])));
        }
        // Keeps the starting torque so downshifts and the stop reset can restore maxTorque without
        // going past it.
        mTorque = maxTorque;
    }

    // Update is called once per frame
    public void Update()
    {
        // speed
        VerificaSubida();
        // Rigidbody velocity is in m/s; times 3.6 gives km/h, the unit maxSpeed and maxSpeedGear
        // use.
        speed = myRigidyBody.velocity.magnitude * 3.6f;

        // Mouse x mapped to -1 at the left edge, 0 at the centre and +1 at the right edge, so the
        // steer angle spans plus or minus maxAngle.
        angleInput = (Input.mousePosition.x - (Screen.width * 0.5f)) / Screen.width * 2f;
        angle = maxAngle * angleInput;

        // Drag grows with speed; above maxSpeed Lerp clamps the factor to 1, so drag stops rising.
        myRigidyBody.angularDrag = Mathf.Lerp(0f, maxAngularDrag, speed / maxSpeed);
        myRigidyBody.drag = Mathf.Lerp(minDrag, maxDrag, speed / maxSpeed);

        // Torque/accel
        float acel = 0;
        if (Input.GetKey(KeyCode.Mouse0))
        {
            acel = 1;
        }
        else if (Input.GetKey(KeyCode.Mouse1))
        {
            acel = -1;
        }
        else
        {
            acel = 0;
        }

        if (acel > 0)
        {
            // The second torque calculation further down replaces this first value before any
            // wheel reads it, except in gear 1, where it stays and is always 0.
            if (speed > maxSpeedGear[gear] * 0.8f)
            {
                currentTorque = 0f;
            }
            else
            {
                currentTorque = maxTorque * gearRatios[gear] * acel * (speed / maxSpeedGear[gear]);
            }
        }
        else
        {
            currentTorque = 0f;
        }

        //Descobrindo rpm:
        rpm = wheelRpm.rpm;
        // Wheel rpm scaled by the current gear ratio; only speedRoda uses it, while the sound and
        // smoke use myRpm.
        rpm *= gearRatios[gear];

        speedRoda = (2f * wheelRpm.radius * Mathf.PI * 60f / 1000f) * rpm;

        // Gear 1 acts as neutral: rpm ramps 1000 per second toward maxRpm under throttle and falls
        // back to minRpm without it. Every other gear gets rpm from road speed, e.g. minRpm 500,
        // maxRpm 2500 at half the gear's top speed gives 1500.
        if (gear != 1)
        {
            myRpm = minRpm + (speed / maxSpeedGear[gear]) * (maxRpm - minRpm);
        }
        else
        {
            if (acel > 0)
            {
                myRpm = (myRpm + 1000f * Time.deltaTime) * acel; //Revving
            }
            else
            {
                myRpm = myRpm - 1000f * Time.deltaTime; //Tamborilando
            }
            if (myRpm > maxRpm) myRpm = maxRpm;
            if (myRpm < minRpm) myRpm = minRpm;
        }

        // changingGear stays true until the shift time runs out, blocking manual shifts and
        // cutting throttle.
        if (timeMarchas < Time.time) changingGear = false;

        // The automatic box only works from gear 2 up, so reverse (0) and neutral (1) stay manual.
        if (automatic && gear >= 2)
        {
            if (subida)
            {
                // On a climb the box shifts up later (1950 rather than 1500 rpm) and has only half
                // the shift delay.
                if (myRpm > shiftUpRpmSubida && gear < gearRatios.Length - 1)
                {
                    // Below gear 7 it skips a gear, e.g. 2 goes to 4, unless that would pass the
                    // last gear.
                    if (gear < 7 && gear < gearRatios.Length - 2)
                    {
                        gear += 2; //Jump marchas. Ex: marcha 2 vai direto pra 4
                    }
                    else
                    {
                        gear++;
                    }
                    // Each upshift takes decreaseTorque off maxTorque; downshifts and stopping add
                    // it back, never above mTorque.
                    maxTorque -= decreaseTorque; //Diminui torque pra parecer troca de marchas real 
                    changingGear = true;
                    timeMarchas = Time.time + (timeShifting / 2);

                }
            }
            else
            {
                if (myRpm > shiftUpRpm && gear < gearRatios.Length - 1)
                {
                    if (gear < 7 && gear < gearRatios.Length - 2) gear += 2; //Jump marchas. Ex: marcha 2 vai direto pra 4
                    else gear++;
                    maxTorque -= decreaseTorque; //Diminui torque pra parecer troca de marchas real 
                    changingGear = true;
                    timeMarchas = Time.time + timeShifting;

                }
            }

            if (gear > 2 && myRpm < shiftDownRpm)
            {
                gear--;
                changingGear = true;
                timeMarchas = Time.time + timeShifting;
                maxTorque += decreaseTorque;
                if (maxTorque > mTorque) maxTorque = mTorque;
            }
        }


        //Trocar marcha manual
        if (!changingGear)
        {
            
            // F shifts up and V shifts down to as low as gear 0. These keys work even in automatic
            // mode.
            if (Input.GetKeyDown(KeyCode.F)  && gear < gearRatios.Length - 1)
            {
                if (gear < 7 && gear < gearRatios.Length - 2) gear += 2; //Jump marchas. Ex: marcha 2 vai direto pra 4
                else gear++;
                maxTorque -= decreaseTorque; //Diminui torque pra parecer troca de marchas real 
                changingGear = true;
                timeMarchas = Time.time + timeShifting;

            }
            if (Input.GetKeyDown(KeyCode.V) && gear > 0)
            {
                gear--;
                changingGear = true;
                timeMarchas = Time.time + timeShifting;
                maxTorque += decreaseTorque;
                if (maxTorque > mTorque) maxTorque = mTorque;
            }
            
        }
        else
        {
            // While shifting the throttle is cut, so the torque block below produces no drive and
            // rpm falls.
            acel = 0;
            myRpm = myRpm - 1000f * Time.deltaTime; //Tamborilando
        }

        //torque calc
        if (acel > 0)
        {
            if (speed > maxSpeedGear[gear] * 0.92f)
            {
                currentTorque = 0f;
            }
            else
            {
                float t = maxTorque * gearRatios[gear];

                // Only gears above 1 drive forward and gear 0 drives backward. In gear 1
                // currentTorque keeps its value from the first calculation, which is always 0 in
                // that gear.
                if (gear > 1)
                {
                    currentTorque = maxTorque + (t/2 * Time.deltaTime) / tempoIncreaseTorque;
                }
                else if (gear == 0)
                {
                    currentTorque = -(maxTorque + (t / 2 * Time.deltaTime) / tempoIncreaseTorque);
                }
            }

        }
        else
        {
            currentTorque = 0f;
            myRpm = myRpm - 1000f * Time.deltaTime; //Tamborilando
        }

        // Once the truck nearly stops in a high gear, it drops to gear 2 and gets full torque back
        // so it can pull away again.
        if (speed < 1 && gear > 2)
        {
            gear = 2;
            changingGear = true;
            timeMarchas = Time.time + timeShifting;
            maxTorque = mTorque;
        }

        int i2 = 0;
        // wheels and rodas are matched by index, so rodas needs at least as many entries as
        // wheels.
        foreach (WheelCollider wheel in wheels)
        {
            //only update steering for wheels with larger local z. 
            if (wheel.transform.localPosition.z > 0f)
            {
                wheel.steerAngle = angle;
            }

            // Right mouse brakes every wheel. Only wheels from index 2 on get motor torque, with a
            // fifth of it reversed while braking.
            if (acel < 0)
            {
                wheel.brakeTorque = torqueFreio * Mathf.Abs(acel);
                if (i2 > 1) wheel.motorTorque = -currentTorque / 5;

            }
            else
            {
                wheel.brakeTorque = 0f;
                if (i2 > 1) wheel.motorTorque = currentTorque;
            }

            Quaternion quat;
            Vector3 position;
            wheel.GetWorldPose(out position, out quat);

            //sync our wheel geo with the world values
            rodas[i2].position = position;
            rodas[i2].rotation = quat;
            i2++;

            if (myRpm > maxRpm) myRpm = maxRpm;

            // Called once per wheel; each call writes the same values, so the result matches a
            // single call.
            SomMotor(acel);
        }

    }

    void VerificaSubida()
    {
        // Slope check runs at most once a second; the front axle counts as higher only when it is
        // over 0.1 above the rear.
        if (posEixoFrente && posEixoTras && tempoVerSubida < Time.time)
        {
            if (posEixoFrente.position.y > posEixoTras.position.y + 0.1f)
            {
                subida = true;
            }
            else
            {
                subida = false;
            }
            tempoVerSubida = Time.time + 1f;
        }
    }


    /// <summary>
    /// Smoke is updated at the physics rate from the myRpm that Update last set.
    /// </summary>
    private void FixedUpdate()
    {
        smoke.Main(this);
    }

    private void SomMotor(float ac)
    {
        if(changingGear) ac = 0f;
        // Volume runs from 0.7 when braking to 1 at full throttle. Pitch runs from 0.5 at 0 rpm to
        // 1.5 at maxRpm.
        somMotor.volume = 0.7f + (0.3f * ac);

        somMotor.pitch = 0.5f + (1 * (myRpm / maxRpm));
    }
}

[System.Serializable]
public class Axle
{
    public WheelCollider wcLeft  = null; //Wheel-collider component used on the left wheel
    public WheelCollider wcRight = null; //Wheel-collider component used on the right wheel
    public int steer        = 0;    //0 = doesn't steer,  1 = steers by normal rotation, -1 = steers by inverted rotation
    public bool powered       = false;    //is this wheel attached to motor?
    public int torqueBrake  = 0;    //0 = doesn't receive brake torque, 1 = receives positive brake torque, -1 = receives negative brake torque
    public bool handBrake     = false;    //is this wheel affected by hand brake
}

[System.Serializable]
public class SmokeDORVENIX
{
    [Tooltip("Exhaust particle source. [optional]")]
    public ParticleSystem exhaust = null; //Exhaust particle source. [optional]

    public void Main(DORVENIX_Physics controller)
    {
        if (exhaust != null)
        {
            // At maxRpm: start speed 5, grey level 0.267 with alpha 0.733, and 40 particles per
            // second; at 0 rpm: speed 1, grey 0.6, 0 particles.
            exhaust.startSpeed = ((controller.myRpm * 4f) / controller.maxRpm) + 1;
            float alpha = 0.6f - (controller.myRpm / (controller.maxRpm * 3f));
            exhaust.startColor = new Color(alpha, alpha, alpha, 1 - alpha);
            exhaust.emissionRate = (controller.myRpm / controller.maxRpm) * 40f;
        }
    }

}
