/*
 * Shows the logo scene and then loads Login. On PC, Awake first restores the saved window mode,
 * resolution and frame rate from LocalSetting, saving a default mode on first launch. Start hides
 * the logo elements, registers the scene with the game frame if one exists, and on first run
 * writes a Conf.ini that records the install directory. It then fades the background, image and
 * text in over about two seconds before switching scenes.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LogoScene : MonoBehaviour
{
    private void Awake()
    {
        if (Environment.Platform == EPlatform.PC)
        {
            // Only the first launch stores the default, so a choice saved later is never
            // overwritten.
            if (!LocalSetting.HasSaveKey("SCREEN_FULL"))
            {
                LocalSetting.SaveGlobalInt("SCREEN_FULL", (int)EScreenFull.WindowMax);
            }
            int width, height;
            FullScreenMode screenMode;
            switch ((EScreenFull)LocalSetting.GetGlobalInt("SCREEN_FULL", (int)EScreenFull.WindowMax))
            {
                // The saved size is stored as "WxH": for example "1920x1080" splits into width
                // 1920 and height 1080. Without a saved size this falls back to 1280×720 windowed.
                case EScreenFull.FullScreenWindow:
                    width = 1280;
                    height = 720;
                    if (LocalSetting.HasSaveKey("SCREEN_SIZE"))
                    {
                        string str = LocalSetting.GetGlobalString("SCREEN_SIZE");
                        width = int.Parse(str.Split("x")[0]);
                        height = int.Parse(str.Split("x")[1]);
                    }
                    screenMode = FullScreenMode.Windowed;
                    break;
                case EScreenFull.FullScreenAll:
                    width = Display.main.systemWidth;
                    height = Display.main.systemHeight;
                    screenMode = FullScreenMode.FullScreenWindow;
                    break;
                // Every other stored value, WindowMax included, uses exclusive full screen at the
                // display's native size.
                default:
                    width = Display.main.systemWidth;
                    height = Display.main.systemHeight;
                    screenMode = FullScreenMode.ExclusiveFullScreen;
                    break;
            }
            // The size is written back on every launch, so the full-screen cases overwrite any
            // windowed size saved before.
            LocalSetting.SaveGlobalString("SCREEN_SIZE", width + "x" + height);
            Screen.SetResolution(width, height, screenMode);
            Environment.SetScreenSize(new Vector2(width, height));
            Environment.RefreshCanvasMatch(width, height);
            // If no frame rate was saved, -1 leaves Unity on its platform default.
            Application.targetFrameRate = LocalSetting.GetGlobalInt("SCREEN_FPS", -1);
        }
        // Set on every platform, not only PC.
        Application.runInBackground = true;
    }
    IEnumerator Start()
    {
        CanvasGroup group = GameObject.Find("Canvas/BG").GetComponent<CanvasGroup>();
        Image img = GameObject.Find("Canvas/Ani").GetComponent<Image>();
        TextMeshProUGUI txt = GameObject.Find("Canvas/Text").GetComponent<TextMeshProUGUI>();
        group.alpha = 0;
        img.color = Color.clear;
        txt.color = Color.clear;


        if (MgrSingleton<GameFrame>.Instance != null)
        {
            MgrSingleton<GameFrame>.Instance.PushGameFrame(EScene.Logo, null);
        }

        string file = Path.Combine(Application.persistentDataPath, "Conf.ini");
        // Written once; an existing file is never updated, even if the install path changes.
        if (!File.Exists(file))
        {
            StreamWriter sw = File.CreateText(file);
            sw.WriteLine("InstallPath:" + System.AppDomain.CurrentDomain.BaseDirectory);
            sw.Close();
        }


        yield return new WaitForSeconds(.5f);

        // The image and text color step comes from the first frame's deltaTime, while the
        // background alpha uses each frame's own. At 0.02 s per frame each step adds 0.01 alpha,
        // so the loop runs about 99 frames until the image's alpha reaches 0.99.
        Color perCol = Color.white * Time.deltaTime / 2;
        while (img.color.a < .99f)
        {
            group.alpha += Time.deltaTime / 2;
            img.color += perCol;
            txt.color += perCol;
            yield return null;
        }
        yield return new WaitForSeconds(.5f);

        SceneManager.LoadScene("Login");
    }
}
