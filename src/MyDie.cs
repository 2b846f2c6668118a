/*
 * Shows a revive panel with a warning message and pauses the game on every enable after the first,
 * and also calls the Android activity's ShowPause method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 复活闯关
/// </summary>
public class MyDie : MonoBehaviour
{
    public GameObject panl2;
    public Text xt;
    public Text text;
    int enableCount = 0;
    public void OnEnable()
    {
        enableCount++;
        // The first enable is skipped, and only later activations run the pause path.
        if (enableCount >= 2)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowPause");
                }
            }
            xt.text = text.text + ",请谨慎行动.";
            panl2.gameObject.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    
}
