/*
 * Keeps a trailer's wheels and lights in step with the player's pedal input. Start sets the center
 * of mass, turns all lights off and brakes every wheel. It also finds the Controles object and
 * sends this trailer's follow distance to the object named CameraPrincipal. Each frame,
 * AtualizaRodas turns the pedal values into -1, 0 or 1 and applies brake and motor torque. It
 * switches the brake light only when the state changes and copies each wheel's pose onto its
 * model.
 */
using UnityEngine;
using UnityStandardAssets;


public class DORVENIX_Trailer : MonoBehaviour
{
    private Rigidbody myRigidyBody;
    public WheelCollider[] wheels;
    /// <summary>
    /// Parallel to wheels; rodas[i] receives the pose of wheels[i].
    /// </summary>
    public Transform[] rodas;
    public Transform cog;

    public GameObject luzFreios;
    public GameObject luzRe;
    public GameObject[] setaDir; //dianteira, traseira
    public GameObject[] setaEsq; //dianteira, traseira

    public int torqueFreio = 1000;
    /// <summary>
    /// Sent to the camera through the NovaDistancia message in Start.
    /// </summary>
    public float myFollowDistance = 25f;


    /// <summary>
    /// Remembers the light state so SetActive runs only on a change.
    /// </summary>
    private bool statusFreio;
    private bool statusRe;
    public Controles guiControles;

    // Start is called before the first frame update
    void Start()
    {
        myRigidyBody = GetComponent<Rigidbody>();
        myRigidyBody.centerOfMass = cog.localPosition;
        if (luzFreios) luzFreios.SetActive(false);
        if (luzRe) luzRe.SetActive(false);
        for (int i = 0; i < setaDir.Length; i++)
        {
            setaDir[i].SetActive(false);
        }
        for (int i = 0; i < setaEsq.Length; i++)
        {
            setaEsq[i].SetActive(false);
        }
        foreach (WheelCollider wheel in wheels)
        {
            wheel.motorTorque = 0.1f;
            // Wheels stay braked only until the first AtualizaRodas clears the brake while no
            // braking is applied.
            wheel.brakeTorque = torqueFreio;
        }

        guiControles = FindObjectOfType(typeof(Controles)) as Controles;
        GameObject.Find("CameraPrincipal").SendMessage("NovaDistancia", myFollowDistance);
    }


    // Update is called once per frame
    void Update()
    {


        AtualizaRodas();


    }
    void AtualizaRodas()
    {
        int i = 0;
        float acel = 0;
        // The accelerator wins over the brake; for example, acel 0.5 with freio 0.8 gives 1 and no
        // braking.
        if (guiControles.acel > 0.1f)
        {
            acel = 1;
        }
        else if (guiControles.freio > 0.1f)
        {
            acel = -1;
        }
        else
        {
            acel = 0;
        }

        foreach (WheelCollider wheel in wheels)
        {
            // Gives 0.1 when accelerating, -0.1 when braking, and 0 otherwise.
            wheel.motorTorque = acel * 0.1f;
            // Since acel is only -1, 0 or 1, this is true only when braking.
            if (acel < -0.2f) // Freio
            {
                wheel.brakeTorque = torqueFreio * Mathf.Abs(acel);

                // The light state flips on the first wheel only; later wheels in the same frame
                // see it already set.
                if (!statusFreio)
                {
                    statusFreio = true;
                    if (luzFreios) luzFreios.SetActive(statusFreio);
                }
            }
            else //Solto
            {
                wheel.brakeTorque = 0;
                if (statusFreio)
                {
                    statusFreio = false;
                    if (luzFreios) luzFreios.SetActive(statusFreio);
                }
            }

            Quaternion quat;
            Vector3 position;
            wheel.GetWorldPose(out position, out quat);

            //sync our wheel geo with the world values
            rodas[i].position = position;
            rodas[i].rotation = quat;
            i++;
        }
    }


}
