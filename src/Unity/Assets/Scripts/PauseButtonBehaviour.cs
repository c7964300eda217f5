using UnityEngine;
using UnityEngine.UI;
using SlayTheEmpire;

public class PauseButtonBehaviour : MonoBehaviour 
{

    public GameObject SettingsPopup;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a Button on this same GameObject; otherwise the AddListener call throws.
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(taskClick);
    }

    void taskClick()
    {
        SettingsPopup.SetActive(true);
    }
}
