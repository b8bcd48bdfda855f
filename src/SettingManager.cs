using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingManager : MonoBehaviour {

    public GameObject SettingCanvas;
    public GameObject SettingOverlayPanel;

    private StageManager sm;
    private ScreenTouch st;
    private UICameraManager UICM;

    private AudioSource UIOpenASRC;

    private bool isSettingPanelOpened = false;


    void Start()
    {
        sm = GameObject.Find("Game Manager").GetComponent<StageManager>();
        st = GameObject.Find("Game Manager").GetComponent<ScreenTouch>();
        UICM = GameObject.Find("UI Camera").GetComponent<UICameraManager>();

        if (GameObject.Find("UI Open ASRC"))
        {
            UIOpenASRC = GameObject.Find("UI Open ASRC").GetComponent<AudioSource>();
        }

        if (GameObject.Find("Setting Button"))
        {
            Button button = GameObject.Find("Setting Button").GetComponent<Button>();

            if (UIOpenASRC != null)
            {
                button.onClick.AddListener(UIOpenASRC.Play);
            }

            button.onClick.AddListener(OnSettingButtonClicked);
        }
    }

    void Update()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        if (Input.GetKeyUp(KeyCode.Escape) && isSettingPanelOpened)
        {
            OnSettingOverlayPanelClicked();
        }
#endif
    }

    public void OnSettingButtonClicked()
    {
        if (!SettingCanvas.activeInHierarchy)
        {
            SettingCanvas.SetActive(true);
        }
        if (!SettingOverlayPanel.activeInHierarchy)
        {
            SettingOverlayPanel.SetActive(true);
        }
        UICM.EnableBlur();
        st.isTouchEnabled = false;
        sm.canOpenHomePanel = false;
        isSettingPanelOpened = true;
    }

    public void OnSettingOverlayPanelClicked()
    {
        if (SettingCanvas.activeInHierarchy)
        {
            SettingCanvas.SetActive(false);
        }
        if (SettingOverlayPanel.activeInHierarchy)
        {
            SettingOverlayPanel.SetActive(false);
        }
        UICM.DisableBlur();
        st.isTouchEnabled = true;
        sm.canOpenHomePanel = true;
        isSettingPanelOpened = false;
    }

    public void OnRestartMissionButtonClicked()
    {
        SceneLoadingCanvas.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
