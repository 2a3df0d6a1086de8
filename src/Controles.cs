using UnityEngine;

/// <summary>
/// GUI controls: the truck's pedals (left mouse throttle, right mouse brake) and its gear, read by the
/// lights and the trailer; switches the truck's brake lights when the brake changes.
/// </summary>
public class Controles : MonoBehaviour
{
    public int qualMarcha;
    public float acel;
    public float freio;

    private DORVENIX_Physics caminhao;
    private ControlaLuzes luzes;

    // Start is called before the first frame update
    void Start()
    {
        caminhao = FindObjectOfType(typeof(DORVENIX_Physics)) as DORVENIX_Physics;
        luzes = FindObjectOfType(typeof(ControlaLuzes)) as ControlaLuzes;
    }

    // Update is called once per frame
    void Update()
    {
        acel = Input.GetKey(KeyCode.Mouse0) ? 1f : 0f;

        float novoFreio = Input.GetKey(KeyCode.Mouse1) ? 1f : 0f;
        if (novoFreio != freio)
        {
            freio = novoFreio;
            if (freio > 0) luzes.LigaFreios();
            else luzes.DesligaFreios();
        }

        qualMarcha = caminhao.gear;
    }
}
