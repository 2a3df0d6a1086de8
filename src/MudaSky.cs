using UnityEngine;

public class MudaSky : MonoBehaviour
{
    public GameObject[] sky;
    public int qualSky;
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < sky.Length; i++)
        {
            sky[i].SetActive(false);
        }
        // Needs at least one sky. Start always shows sky 0 but does not reset qualSky.
        sky[0].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TrocaSky() {

        qualSky += 1;
        // Wraps around to the first sky after the last one.
        if (qualSky >= sky.Length) qualSky = 0;

        for (int i = 0; i < sky.Length; i++)
        {
            sky[i].SetActive(false);
        }
        sky[qualSky].SetActive(true);
    }
}
