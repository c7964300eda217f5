/*
 * A button that restarts the game by calling Reset on the GameController of SceneController, which
 * reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using SlayTheEmpire;

public class SettingsExitButtonBehaviour : MonoBehaviour 
{
    public GameObject SettingsPopup;

    public GameObject SceneController;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(taskClick);
    }

    void taskClick()
    {
        SceneController.GetComponent<GameController>().Reset();
    }
}
