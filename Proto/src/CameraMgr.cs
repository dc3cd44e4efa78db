/*
 * Owns the three cameras: the main camera and its two children, one named "SceneCam" and one named
 * "UICam". It keeps the main camera alive across scene loads and hands the cameras out by enum.
 */
using UnityEngine;

public class CameraMgr : MgrSingleton<CameraMgr>
{
    private Camera MainCam;
    private Camera SceneCam;
    private Camera UICam;

    private void Awake()
    {
        // Reports ready to GameFrame at once, so the loader moves on before Start has looked up
        // the cameras. Until Start runs, GetCamera returns null.
        MgrSingleton<GameFrame>.Instance.MgrInitFinished();

        FinishInit();
    }

    private void Start()
    {
        MainCam = Camera.main;
        // The child cameras are found under this object, so marking it persistent keeps all three
        // alive across scene loads.
        DontDestroyOnLoad(MainCam.gameObject);

        SceneCam = MainCam.transform.Find("SceneCam").GetComponent<Camera>();
        UICam = MainCam.transform.Find("UICam").GetComponent<Camera>();

        UICam.orthographicSize = 5 * Environment.GetScreenRatioY();
        UICam.aspect = (float)Screen.currentResolution.width / Screen.currentResolution.height;
    }

    private void OnDestroy()
    {
        if (MainCam)
        {
            // The camera was made persistent, so it has to be destroyed explicitly here or it
            // would outlive this manager.
            DestroyImmediate(MainCam.gameObject);
        }
    }

    public Camera GetCamera(ECamType type)
    {
        switch (type)
        {
            case ECamType.Main:
                return MainCam;
            case ECamType.Scene:
                return SceneCam;
            case ECamType.UI:
                return UICam;
            default:
                // Any enum value other than the three listed gets null.
                return null;
        }
    }
}
