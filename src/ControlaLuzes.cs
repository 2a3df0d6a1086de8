/*
 * Drives a vehicle's light objects. Start hides all of them and finds the Controles instance.
 * Update then blinks the turn signals and shows the reverse light while Controles.qualMarcha is 0.
 * The public methods switch the headlight and brake lights on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlaLuzes : MonoBehaviour {

	public GameObject farol;
	public GameObject freio;
	public GameObject re;
	public GameObject setaDir;
	public GameObject setaEsq;
	public int sFarol;
	public int sFreio;
	public int sRe;
	/// <summary>
	/// 1 blinks setaDir, 2 blinks setaEsq, 3 turns both off and resets to 0, and 0 leaves them as
	/// they are.
	/// </summary>
	public int statusSetas;
	public float tempoSeta=0.3f;
	float atualTempoSetas;
	int subStatusSetas = 1;
	public Controles guiControles;

	// Use this for initialization
	void Start () {
		if (freio)
			freio.SetActive (false);
		if (re)
			re.SetActive (false);
		if (setaDir)
			setaDir.SetActive (false);
		if (setaEsq)
			setaEsq.SetActive (false);
		if (farol)
			farol.SetActive (false);

		guiControles = FindObjectOfType(typeof(Controles)) as Controles;
	}
	
	// Update is called once per frame
	void Update () {
		AtualizaSetas ();
		// Acts only when the gear changes, so SetActive isn't repeated every frame.
		if (sRe != guiControles.qualMarcha)
		{
			sRe = guiControles.qualMarcha;
			if (sRe == 0){
				if (re) re.SetActive(true);
			}
			else{
				if (re) re.SetActive(false);
			}
		}

	}

	public void LigaFarol()
	{
		farol.SetActive(true);
	}

	public void  DesligaFarol()
	{
		farol.SetActive(false);
	}
	public void LigaFreios()
	{
		if (freio)
			freio.SetActive(true);
	}
	
	public void  DesligaFreios()
	{
		if (freio)
			freio.SetActive(false);
	}

	void AtualizaSetas()
	{
		if (statusSetas == 3) {
			statusSetas = 0;
			setaDir.SetActive (false);
			setaEsq.SetActive (false);		
		}
		else if (statusSetas==1) {
			if (atualTempoSetas < Time.time) {
				// Alternates 1 and 0 each period; with tempoSeta 0.3 the arrow is lit 0.3 s, then
				// dark 0.3 s.
				subStatusSetas=1-subStatusSetas;
				atualTempoSetas = Time.time+tempoSeta;
				if (subStatusSetas==1)
				{
					setaDir.SetActive (true);
					setaEsq.SetActive (false);		
				}
				else
				{
					setaDir.SetActive (false);
					setaEsq.SetActive (false);		
				}
			}
		}
		else if (statusSetas==2) {
			if (atualTempoSetas < Time.time) {
				subStatusSetas=1-subStatusSetas;
				atualTempoSetas = Time.time+tempoSeta;
				if (subStatusSetas==1)
				{
					setaDir.SetActive (false);
					setaEsq.SetActive (true);		
				}
				else
				{
					setaDir.SetActive (false);
					setaEsq.SetActive (false);		
				}
			}		
		}
	}

}
