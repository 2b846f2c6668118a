/*
 * Button handlers that call the current Android activity's QQLogin or WeChatLogin method through
 * the Unity player class, plus one that loads the StartScreen scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 增加按钮  QQ 微信 在这个代码里面
/// </summary>
public class QQLoin : MonoBehaviour
{

    public void Sen()
    {
        // The using blocks dispose the Java class and activity references once the call returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            //获取类名为currentActivity的静态属性   
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                //调用安卓activity中的方法   
                jo.Call("QQLogin");
            }
        }

    }
    public void Sen2()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            //获取类名为currentActivity的静态属性   
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                //调用安卓activity中的方法   
                jo.Call("WeChatLogin");
            }
        }
    }
    /// <summary>
    /// Loads the scene by name, which replaces the current scene.
    /// </summary>
    public void LoginSugger()//警告页面密码进入
    {
        SceneManager.LoadScene("StartScreen");
    }
    
}
