// Stand-in for the ad component (an ad service): it shows no ad, it prints that one is shown.
using UnityEngine;

public class Reklamy : MonoBehaviour
{
    public void reklam()
    {
        Debug.Log("ad shown");
    }
}
