/*
 * Shows numbered tutorial steps over the UI. showTutor moves the target element into the tutorial
 * panel, saves its old parent and sibling index, and for most steps adds a highlight sized from
 * the target. closeTutor marks the step done in PlayerPrefs, puts every moved element back,
 * destroys the highlights and either opens the next step or resumes airplane motion. Step texts
 * come from LanguageController at Start and are read by index, so tutorText[1] holds step 2's
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

	/// <summary>
	/// Static, so the list is shared by all instances and replaced whenever one starts.
	/// </summary>
	public static List<string> tutorText = new List<string>();

	int currentTutor = 1;

	public GameObject shine;
	public GameObject tutorBack;

	RectTransform viewForAction;
	int siblingIdx;
	Transform parent;


	GameObject addedObject;

	/// <summary>
	/// Parallel lists: entry i of indexes, parents and rectObjects describes the same moved
	/// element, so they grow and clear together.
	/// </summary>
	List<int> indexes = new List<int>();
	List<Transform> parents = new List<Transform>();
	List<RectTransform> rectObjects = new List<RectTransform>();
	List<GameObject> addObj = new List<GameObject>();

	/// <summary>
	/// When true, closeTutor saves the step as seen and chains steps 1 and 2 onward; both methods
	/// reset it to true.
	/// </summary>
	public bool endTutor = true;
	void Start () {
		tutorText = GetComponent<LanguageController> ().createTutorial ();
	}

	// Update is called once per frame
	void Update () {

	}

	public void showTutor(int currentTutor, string tutorText, string targetPanent, string targetName) {
		this.currentTutor = currentTutor;

		GetComponent<ScreenController> ().tutorialMenu.SetActive (true);
		GameObject targetGO;
		// Any parent name other than "root" finds the target anywhere in the scene by name; only
		// "root" searches inside endGame.
		if (!targetPanent.Equals ("root") || targetPanent.Equals ("root2")) {
			targetGO = GameObject.Find (targetName);
		} else {
			targetGO = SFun.getChildGameObject (GetComponent<ScreenController> ().endGame, targetName);
		}


		SFun.getChildGameObject (GetComponent<ScreenController> ().tutorialMenu, "tutor_text").GetComponent<Text> ().text = tutorText;
		GetComponent<ScreenController> ().tutorialMenu.SetActive (true);

		viewForAction = targetGO.GetComponent<RectTransform> ();
		rectObjects.Add (viewForAction);
		// Sibling index and parent are saved before reparenting so closeTutor can put the element
		// back in its exact place.
		siblingIdx = viewForAction.GetSiblingIndex ();
		indexes.Add (siblingIdx);
		parent = viewForAction.parent;
		parents.Add (parent);
		Transform tutorialMenu = GetComponent<ScreenController> ().tutorialMenu.transform;
		viewForAction.transform.SetParent (tutorialMenu);


		// Step 6 gets no highlight; below, its target goes to the first sibling slot and tutorBack
		// is hidden.
		if (currentTutor != 6) {
			addedObject = Instantiate (shine, targetGO.transform.position, Quaternion.identity);
			addedObject.transform.SetParent (tutorialMenu);
			// Highlight is the target size times 2, or 2.5 for step 1 and 2.5 wide by 2 high for
			// step 10; a 100x40 target in step 1 gets a 250x100 highlight. Other step numbers keep
			// the prefab's size.
			switch (currentTutor) {
			case 1:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2.5f, SFun.getSizeGameObject(targetGO).y * 2.5f);
				break;
			case 2:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;
			case 3:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;
			case 4:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;
			case 5:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;
			case 6:
				break;
			case 7:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;

			case 8:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;

			case 9:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;

			case 10:
				addedObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SFun.getSizeGameObject(targetGO).x*2.5f, SFun.getSizeGameObject(targetGO).y * 2f);
				break;
			}
			// The highlight goes last first, then the target is set last below, so the target
			// draws above it.
			addedObject.GetComponent<RectTransform> ().SetAsLastSibling ();
			addObj.Add (addedObject);
		}
		if (currentTutor == 6) {
			tutorBack.SetActive (false);
			viewForAction.SetAsFirstSibling();
		} else {
			tutorBack.SetActive (true);
			viewForAction.SetAsLastSibling ();
		}

		endTutor = true;
	}

	public void closeAllTutor() {
		GetComponent<ScreenController> ().tutorialMenu.SetActive (false);
	}

	public void closeTutor() {

		if (endTutor) {
			// Key is "tutor" plus the step number, e.g. "tutor3" for step 3.
			PlayerPrefs.SetInt ("tutor"+currentTutor, 1);
		}
		GetComponent<ScreenController> ().tutorialMenu.SetActive (false);

		for (int i=0; i<rectObjects.Count; i++) {
			rectObjects [i].transform.SetParent (parents[i]);
			rectObjects [i].SetSiblingIndex (indexes[i]);
		}

		for (int i=0; i<addObj.Count; i++) {
		if (addObj [i] != null) {
				Destroy (addObj [i]);
			}
		}

		rectObjects.Clear ();
		indexes.Clear ();
		parents.Clear ();
		addObj.Clear ();

		if (addedObject != null) {
			Destroy (addedObject);
		}

		// Steps 1 and 2 open steps 2 and 3 and disable the panel's Button, so a tap on the panel
		// itself no longer triggers it; steps 5 to 9 resume airplane motion.
		switch (currentTutor) {
		case 1:
			if (endTutor) {
				GetComponent<TutorialController> ().showTutor (2, tutorText [1], "cabin", "VirtualJoystick");
				GetComponent<ScreenController> ().tutorialMenu.GetComponent<Button> ().enabled = false;
			}
			break;
		case 2:
			if (endTutor) {
				GetComponent<TutorialController> ().showTutor (3, tutorText [2], "cabin", "forceSlider");
				GetComponent<ScreenController> ().tutorialMenu.GetComponent<Button> ().enabled = false;
			}
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			GetComponent<MainController> ().startAirplaneMotion();
			break;
		case 6:
			GetComponent<MainController> ().startAirplaneMotion();
			break;
		case 7:
			GetComponent<MainController> ().startAirplaneMotion();
			break;
		case 8:
			GetComponent<MainController> ().startAirplaneMotion();
			break;
		case 9:
			GetComponent<MainController> ().startAirplaneMotion();
			break;
			
		}
		endTutor = true;
	}
}
