/*
 * Drives one main camera across a set of mount objects and manages the cabin view and rear-view
 * mirror objects. Start reads stored preferences for post effects, draw distance, mirror types and
 * hand visibility, then places the camera on mount 0. Change_Camera, run by the C key, moves to
 * the next mount, copies its pose, and tells the camera by message whether to follow. It also
 * parents or unparents the camera, turns orbiting on or off, and shows either the hands or the
 * driver. MudaStatusRetro cycles the mirror mode and switches each side through the Liga/Desliga
 * helpers, which share the three per-side mirror arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ChangeCamera : MonoBehaviour
{
    /// <summary>
    /// Mount points for the camera; camAtual indexes this and the parallel arrays isFollow, isOrbit
    /// and mostraMaos, so those must be at least as long.
    /// </summary>
    public GameObject[] cameraObj;
    /// <summary>
    /// Passed to the camera's LigaDesliga message; a true entry also leaves the camera unparented
    /// in Change_Camera.
    /// </summary>
    public bool[] isFollow;
    public bool[] isOrbit;
    public GameObject mCamera;
	/// <summary>
	/// Index of the current mount; Change_Camera wraps it back to 0 after the last one.
	/// </summary>
	public int camAtual;
	private float tempoAtual;
    public GameObject maos;
    public GameObject motorista;
	/// <summary>
	/// True for mounts that hide the driver and may show the hands, depending on the mMaos
	/// preference.
	/// </summary>
	public bool[] mostraMaos;
    public Component[] componentesVisuais;

    //Retrovisor
    public GameObject[] cameraRetrovisor;
    public int statusRetro;
    /// <summary>
    /// Read from the retroEsq preference; 0 picks the screen object, any other value picks the
    /// mirror camera.
    /// </summary>
    public int tipoRetroEsq;
    public int tipoRetroDir;
    /// <summary>
    /// Index 0 is the left side and 1 the right, matching cameraRetrovisor and retroFake.
    /// </summary>
    public GameObject[] cameraRetroTela;
    public GameObject[] retroFake;

    public float tempoTroca = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        //Retrovisor

        for(int i = 0; i<cameraRetrovisor.Length; i++)
        {
            // Both mirror kinds start off and the fake mirrors start on, whatever statusRetro
            // holds.
            cameraRetrovisor[i].SetActive(false);
            cameraRetroTela[i].SetActive(false);
        }
        for(int i = 0; i < retroFake.Length; i++)
        {
            retroFake[i].SetActive(true);
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so a missing key selects the screen
        // type.
        tipoRetroEsq = PlayerPrefs.GetInt("retroEsq");
        tipoRetroDir = PlayerPrefs.GetInt("retroDir");

        // Both branches write vEffects back through LigaEfeitos or DesligaEfeitos.
        if(PlayerPrefs.GetInt("vEffects") == 1)
        {
            LigaEfeitos();
        }
        else
        {
            DesligaEfeitos();
        }

        // A value of 0, or a missing key, gives a 500 unit far clip plane; any other value gives
        // 1000.
        if(PlayerPrefs.GetInt("nQuali") == 0)
        {
            mCamera.GetComponent<Camera>().farClipPlane = 500f;
        }
        else
        {
            mCamera.GetComponent<Camera>().farClipPlane = 1000f;
        }
        

        mCamera.GetComponent<Camera>().fieldOfView = 60f;
        // Orbiting starts off here regardless of isOrbit[0].
        mCamera.GetComponent<bl_CameraOrbit>().enabled = false;
        mCamera.GetComponent<Camera>().fieldOfView = 60;
        mCamera.transform.position = cameraObj[0].transform.position;
        mCamera.transform.rotation = cameraObj[0].transform.rotation;
        mCamera.SendMessage("LigaDesliga", isFollow[0]);
        // Mount 0 is always parented here, even if isFollow[0] is true.
        mCamera.transform.parent = cameraObj[0].transform;
        
        if (maos)
        {
            // The camera is put on mount 0 above, but the hands and driver follow camAtual as set
            // in the inspector.
            if (mostraMaos[camAtual])
            {
                motorista.SetActive(false);
                // An mMaos value of 0 shows the hands; any other value hides them.
                if(PlayerPrefs.GetInt("mMaos")==0) maos.GetComponent<Renderer>().enabled = true;
                else maos.GetComponent<Renderer>().enabled = false;
            }

            else
            {
                motorista.SetActive(true);
                maos.GetComponent<Renderer>().enabled = false;
            }
        }
        // Without a hands object, only the driver is toggled.
        if (!maos && motorista)
        {
            if (mostraMaos[camAtual])
            {
                motorista.SetActive(false);
            }

            else
            {
                motorista.SetActive(true);
            }
        }

        mCamera.GetComponent<Camera>().fieldOfView = 60;
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyUp fires once on release, so holding C switches only once.
        if (Input.GetKeyUp(KeyCode.C))
        {
            Change_Camera();
        }
    }

    public void LigaEfeitos()
    {
        // Both effect components must be on mCamera, or GetComponent returns null and enabling
        // throws.
        Tonemapping camTM = mCamera.GetComponent<Tonemapping>();
        camTM.enabled = true;
        ColorCorrectionCurves camCCC = mCamera.GetComponent<ColorCorrectionCurves>();
        camCCC.enabled = true;
        PlayerPrefs.SetInt("vEffects", 1);
    }

    public void DesligaEfeitos()
    {
        Tonemapping camTM = mCamera.GetComponent<Tonemapping>();
        camTM.enabled = false;
        ColorCorrectionCurves camCCC = mCamera.GetComponent<ColorCorrectionCurves>();
        camCCC.enabled = false;
        PlayerPrefs.SetInt("vEffects", 0);
    }


    public void OlhaLado(int lado)
    {
        // Forwards the side value unchanged to the camera's OlharPara handler.
        mCamera.SendMessage("OlharPara", lado);
    }

    public void Change_Camera()
    {
        // The TemOlhaLado message at the end is sent even when this check skips the switch.
        if (tempoAtual < Time.time)
        {
            camAtual += 1;
            // With 3 mounts, camAtual 2 becomes 3 and then wraps to 0.
            if (camAtual > cameraObj.Length - 1) camAtual = 0;

            mCamera.transform.position = cameraObj[camAtual].transform.position;
            mCamera.transform.rotation = cameraObj[camAtual].transform.rotation;
            mCamera.SendMessage("LigaDesliga", isFollow[camAtual]);



            // Follow mounts release the camera so its own follow logic can move it; the others
            // carry it as a child.
            if (isFollow[camAtual])
            {
                mCamera.transform.parent = null;

            }
            else
            {
                mCamera.transform.parent = cameraObj[camAtual].transform;
            }

            if (isOrbit[camAtual])
            {
                mCamera.GetComponent<Camera>().fieldOfView = 60f;
                // Field of view is set to 60 both before and after orbiting is enabled.
                mCamera.GetComponent<bl_CameraOrbit>().enabled = true;
                mCamera.GetComponent<Camera>().fieldOfView = 60;
            }
            else
            {
                mCamera.GetComponent<bl_CameraOrbit>().enabled = false;
            }

            if (maos)
            {
                if (mostraMaos[camAtual])
                {
                    motorista.SetActive(false);
                    if(PlayerPrefs.GetInt("mMaos")==0) maos.GetComponent<Renderer>().enabled = true;
                }

                else
                {
                    motorista.SetActive(true);
                    maos.GetComponent<Renderer>().enabled = false;
                }
            }
            if (!maos && motorista)
            {
                if (mostraMaos[camAtual])
                {
                    motorista.SetActive(false);
                }

                else
                {
                    motorista.SetActive(true);
                }
            }

        }

        // Only mount 0 allows the camera to look to the side.
        if(camAtual == 0) mCamera.SendMessage("TemOlhaLado", true);
        else if(camAtual != 0) mCamera.SendMessage("TemOlhaLado", false);
    }

    public void EscondeMostraMaos()
    {
        // Does nothing on mounts without hands; it needs maos to be set.
        if (mostraMaos[camAtual])
        {
            if (PlayerPrefs.GetInt("mMaos") == 0) maos.GetComponent<Renderer>().enabled = true;
            else maos.GetComponent<Renderer>().enabled = false;
        }
        
    }

    //Retrovisores

    //statusRetro: 0 = desligado; 1 = esquerda; 2 = direita; 3 = os dois
    //tipoRetroEsq: 0 = tela; 1 = truck

    public void MudaStatusRetro() {
        // Cycles 0, 1, 2, 3, then back to 0.
        statusRetro += 1;
        if (statusRetro > 3) statusRetro = 0;

        // Mode 1 touches only the left side; the right side is already off because the cycle
        // arrives here from mode 0.
        if (statusRetro == 1)
        {
            if (tipoRetroEsq == 0)
            {
                DesligaRetroTruckEsq();
                LigaRetroTelaEsq();
            }
            else
            {
                DesligaRetroTelaEsq();
                LigaRetroTruckEsq();
            }

        }
        else if (statusRetro == 2)
        {
            if (tipoRetroDir == 0)
            {
                DesligaRetroTruckDir();
                LigaRetroTelaDir();
            }
            else
            {
                DesligaRetroTelaDir();
                LigaRetroTruckDir();
            }
            // Mode 2 switches the left side off after the right side is on.
            DesligaRetroTruckEsq();
            DesligaRetroTelaEsq();

        }
        else if (statusRetro == 3)
        {
            if (tipoRetroEsq == 0)
            {
                DesligaRetroTruckEsq();
                LigaRetroTelaEsq();
            }
            else
            {
                DesligaRetroTelaEsq();
                LigaRetroTruckEsq();
            }
            if (tipoRetroDir == 0)
            {
                DesligaRetroTruckDir();
                LigaRetroTelaDir();
            }
            else
            {
                DesligaRetroTelaDir();
                LigaRetroTruckDir();
            }
        }
        else if (statusRetro == 0)
        {
            DesligaRetroTelaEsq();
            DesligaRetroTelaDir();
            DesligaRetroTruckDir();
            DesligaRetroTruckEsq();
            retroFake[0].SetActive(true);
            retroFake[1].SetActive(true);
        }
    }

        //Ligar/Desligar cada um
    public void LigaRetroTruckEsq()
    {
       
        // Each Liga helper first turns off the other kind on the same side. The mirror camera
        // hides the fake mirror, while the screen mode keeps it visible.
        cameraRetroTela[0].SetActive(false);
        retroFake[0].SetActive(false);
        cameraRetrovisor[0].SetActive(true);

    }
    public void LigaRetroTruckDir()
    {

        cameraRetroTela[1].SetActive(false);
        retroFake[1].SetActive(false);
        cameraRetrovisor[1].SetActive(true);

    }
    public void LigaRetroTelaEsq()
    {
        cameraRetrovisor[0].SetActive(false);
        retroFake[0].SetActive(true);
        cameraRetroTela[0].SetActive(true);

    }

    public void LigaRetroTelaDir()
    {

        cameraRetrovisor[1].SetActive(false);
        retroFake[1].SetActive(true);
        cameraRetroTela[1].SetActive(true);

    }
    //Desligar Cada um

    public void DesligaRetroTruckEsq()
    {

        // Each Desliga helper leaves the other kind untouched and shows the fake mirror.
        cameraRetrovisor[0].SetActive(false);
        retroFake[0].SetActive(true);

    }
    public void DesligaRetroTruckDir()
    {

        cameraRetrovisor[1].SetActive(false);
        retroFake[1].SetActive(true);

    }
    public void DesligaRetroTelaEsq()
    {
        cameraRetroTela[0].SetActive(false);
        retroFake[0].SetActive(true);

    }

    public void DesligaRetroTelaDir()
    {

        cameraRetroTela[1].SetActive(false);
        retroFake[1].SetActive(true);
    }
}
