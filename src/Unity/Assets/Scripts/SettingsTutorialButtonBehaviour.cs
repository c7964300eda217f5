using UnityEngine;
using UnityEngine.UI;
using SlayTheEmpire;

public class SettingsTutorialButtonBehaviour : MonoBehaviour 
{
    public GameObject TutorialPopup;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(taskClick);
    }

    void taskClick()
    {
        TutorialPopup.SetActive(true);
    }

}
