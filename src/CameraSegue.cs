using UnityEngine;

/// <summary>
/// Main camera follow: takes the messages that ChangeCamera and DORVENIX_Trailer send. While following
/// it stays behind and above the target; from the cab it can look to either side.
/// </summary>
public class CameraSegue : MonoBehaviour
{
    public Transform alvo;
    public float distancia = 10f;
    public float altura = 3f;
    public float anguloOlhar = 60f;
    public bool segue;
    public bool temOlhaLado = true; // the game starts on camera 0, the cab

    // Update is called once per frame
    void Update()
    {
        if (segue)
        {
            transform.position = alvo.position + alvo.rotation * new Vector3(0f, altura, -distancia);
            transform.rotation = alvo.rotation;
        }
    }

    public void LigaDesliga(bool liga)
    {
        segue = liga;
    }

    public void NovaDistancia(float novaDistancia)
    {
        distancia = novaDistancia;
    }

    public void TemOlhaLado(bool tem)
    {
        temOlhaLado = tem;
    }

    // lado: -1 left, 0 ahead, 1 right.
    public void OlharPara(int lado)
    {
        if (temOlhaLado) transform.localRotation = Quaternion.Euler(0f, lado * anguloOlhar, 0f);
    }
}
