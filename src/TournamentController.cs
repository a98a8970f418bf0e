/*
 * Runs a four-round knockout bracket made of UTournament nodes and shows a localized title for the
 * current round. ShowRound settles one round per call. The first node of that round always wins on
 * its left side, and every other node picks a side at random. Clear resets every node's colors and
 * the name texts, and lets rounds start again from one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentController : MonoBehaviour {

	public GameUIController gameUI;
	public UTournament[] firstRound;
	public UTournament[] seccondRound;
	public UTournament[] thirdRound;
	public UTournament[] fourthRound;
	public Text[] names;
	public Text tittle;
	private int rounds;

	// Use this for initialization
	void Start () {
		tittle.text = gameUI.languageManager.GetTextValue("Loc.Octavos");
	}

	public void ShowRound(int numRound){
		// A round not above the highest one already shown is ignored, so calling ShowRound(2)
		// twice settles round two only once; Clear sets this back to zero.
		if (numRound > rounds) {
			rounds = numRound;
			switch (numRound){
			case 1:
				firstRound[0].Win(1);
				for (int i=1;i<firstRound.Length;i++){
					// Integer Random.Range leaves out its maximum, so this returns 1 or 2, a left
					// or right win.
					firstRound[i].Win(Random.Range(1, 3));
				}
				tittle.text = gameUI.languageManager.GetTextValue("Loc.Cuartos");
				break;
			case 2:
				seccondRound[0].Win(1);
				for (int i=1;i<seccondRound.Length;i++){
					seccondRound[i].Win(Random.Range(1, 3));
				}
				tittle.text = gameUI.languageManager.GetTextValue("Loc.Semifinal");
				break;
			case 3:
				thirdRound[0].Win(1);
				for (int i=1;i<thirdRound.Length;i++){
					thirdRound[i].Win(Random.Range(1, 3));
				}
				tittle.text = gameUI.languageManager.GetTextValue("Loc.Final");
				break;
			case 4:
				// The last round has a single node, so only fourthRound[0] is settled, with a
				// sound when the game parameters allow it.
				if (gameUI.gameCtrl.parameters.soundOn){audio.Play();}
				fourthRound[0].Win(1);
				tittle.text = gameUI.languageManager.GetTextValue("Loc.Ganador");
				break;
			}
			

		}
	}

	public void Clear(){
		for (int i=0;i<firstRound.Length;i++){
			firstRound[i].Clear();
		}
		for (int i=0;i<seccondRound.Length;i++){
			seccondRound[i].Clear();
		}
		for (int i=0;i<thirdRound.Length;i++){
			thirdRound[i].Clear();
		}
		for (int i=0;i<fourthRound.Length;i++){
			fourthRound[i].Clear();
		}
		for (int i=0;i<names.Length;i++){
			names[i].color = Color.black;
		}
		// Node states are not reset here, only colors.
		rounds = 0;
	}
}
