/*
 * One match in a bracket, linked to a parent node and two child nodes, drawn with four line
 * images. Win marks a side as winner and passes that side's name Text up to the parent's matching
 * slot. It also greys the loser, collapses the winner's lines and sets a state. Update then grows
 * those lines back frame by frame while fading the loser's name, and goes idle when both lines are
 * full.
 */
using UnityEngine;
using UnityEngine.UI;

public class UTournament : MonoBehaviour {


	public UTournament fatherUT;
	public UTournament botLeftUT;
	public UTournament botRightUT;
	public Image leftBotImg;
	public Image rightBotImg;
	public Image upLeftImg;
	public Image upRightImg;
	public Text rightName;
	public Text leftName;
	public Color winColor;
	public Color normalColor;
	private Color nameColorOrig;
	private float lerpT;
	private float widthOrig;
	private	Color losersTextColor;
	enum UTState { NONE, UPDATE_WINNER_LEFT,UPDATE_WINNER_RIGHT };
	private UTState state;

	// Use this for initialization
	void Start () {
		state = UTState.NONE;
		nameColorOrig = Color.black;
		lerpT = 0;
		losersTextColor = new Color (0.7f, 0.7f, 0.7f, 1);
	}


	public void Win(int winner){
		bool hasFather = fatherUT != null;
		if (winner == 1) { //Ganador izquierda
			if (hasFather){
				// The name goes to the parent's right slot only when this node is the parent's
				// right child, otherwise to the left slot; the parent's later Win then colors this
				// same Text object.
				if (fatherUT.botRightUT == this){
					fatherUT.rightName = leftName;
				} else {
					fatherUT.leftName = leftName;
				}
			}
			if (rightName != null){rightName.color = losersTextColor;}
			leftBotImg.color = upLeftImg.color = winColor;
			upLeftImg.gameObject.SetActive(false);
			// Pulls the bottom line's top edge down by the parent's full height, so Update can
			// grow it back upward.
			leftBotImg.rectTransform.offsetMax = new Vector2 (leftBotImg.rectTransform.offsetMax.x, -leftBotImg.transform.parent.GetComponent<RectTransform>().rect.height);
			// The top line's full width is saved before it is shrunk, and Update uses it as the
			// target width.
			widthOrig = upLeftImg.rectTransform.rect.width;
			upRightImg.rectTransform.offsetMin = new Vector2 (widthOrig-upRightImg.rectTransform.offsetMax.x, upRightImg.rectTransform.offsetMin.y);
			upLeftImg.rectTransform.offsetMax = new Vector2 (-upLeftImg.transform.parent.GetComponent<RectTransform>().rect.width, upLeftImg.rectTransform.offsetMax.y);
			state = UTState.UPDATE_WINNER_LEFT;

		} else {
			if (hasFather){
				if (fatherUT.botRightUT == this){
					fatherUT.rightName = rightName;
				} else {
					fatherUT.leftName = rightName;
				}
			}
			if (leftName != null){leftName.color = losersTextColor;}
			rightBotImg.color = upRightImg.color = winColor;
			upRightImg.gameObject.SetActive(false);
			rightBotImg.rectTransform.offsetMax = new Vector2 (rightBotImg.rectTransform.offsetMax.x, -rightBotImg.transform.parent.GetComponent<RectTransform>().rect.height);
			widthOrig = upRightImg.rectTransform.rect.width;
			upLeftImg.rectTransform.offsetMin = new Vector2 (-widthOrig, upLeftImg.rectTransform.offsetMin.y);
			upRightImg.rectTransform.offsetMin = new Vector2 (upRightImg.transform.parent.GetComponent<RectTransform>().rect.width, upRightImg.rectTransform.offsetMin.y);
			state = UTState.UPDATE_WINNER_RIGHT;
		}

	}

	/// <summary>
	/// Each frame first grows the bottom line by 40 units per second until it is taller than its
	/// parent. Then it shows and widens the top line until it passes widthOrig, and then it stops.
	/// </summary>
	public void Update(){
		
		if (state == UTState.UPDATE_WINNER_LEFT) {
			// lerpT rises by 0.5 per second, so the loser's name takes two seconds to reach grey;
			// Mathf.Min holds the blend at 1 after that.
			lerpT += Time.deltaTime * 0.5f;
			if (rightName != null){
				rightName.color = Color.Lerp(nameColorOrig,losersTextColor,Mathf.Min(lerpT,1));
			}
			RectTransform parent = leftBotImg.transform.parent.GetComponent<RectTransform>();
			if (parent.rect.height >= leftBotImg.rectTransform.rect.height) {
				leftBotImg.rectTransform.offsetMax = new Vector2 (leftBotImg.rectTransform.offsetMax.x, leftBotImg.rectTransform.offsetMax.y + Time.deltaTime*40);
			} else if (widthOrig >= upLeftImg.rectTransform.rect.width){
				upLeftImg.gameObject.SetActive(true);
				upLeftImg.rectTransform.offsetMax = new Vector2 (upLeftImg.rectTransform.offsetMax.x + Time.deltaTime*40, upLeftImg.rectTransform.offsetMax.y);
			} else {
				// lerpT is set back to zero so that a later Win fades from the start again.
				state = UTState.NONE;
				lerpT = 0;
			}
		
		} else if (state == UTState.UPDATE_WINNER_RIGHT) {
			lerpT += Time.deltaTime * 0.5f;
			if (leftName != null){
				leftName.color = Color.Lerp(nameColorOrig,losersTextColor,Mathf.Min(lerpT,1));
			}
			RectTransform parent = rightBotImg.transform.parent.GetComponent<RectTransform>();
			if (parent.rect.height >= rightBotImg.rectTransform.rect.height) {
				rightBotImg.rectTransform.offsetMax = new Vector2 (rightBotImg.rectTransform.offsetMax.x, rightBotImg.rectTransform.offsetMax.y + Time.deltaTime*40);
			} else if (widthOrig >= upRightImg.rectTransform.rect.width) {
				upRightImg.gameObject.SetActive(true);
				upRightImg.rectTransform.offsetMin = new Vector2 (upRightImg.rectTransform.offsetMin.x - Time.deltaTime * 40, upRightImg.rectTransform.offsetMin.y);
			} else {
				state = UTState.NONE;
				lerpT = 0;
			}

		}

	}




	public void Clear(){
		upLeftImg.color = leftBotImg.color = normalColor;
		upRightImg.color = rightBotImg.color = normalColor;
	}
}
