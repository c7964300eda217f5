/*
 * Hides the tutorial popup when this object's button is clicked, once Start registers the
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 618

public class TutorialOkButtonBehaviour : MonoBehaviour
{
    public GameObject TutorialPopup;

	void Start ()
	{
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(taskClick);
	}

	void taskClick()
	{
        TutorialPopup.SetActive(false);
    }
}
