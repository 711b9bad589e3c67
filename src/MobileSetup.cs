/*
 * Sets the screen orientation once on Start; portrait wins if both flags are set.
 */
using UnityEngine;

public class MobileSetup : MonoBehaviour
{
    public bool portrait;
    public bool landscape;
    void Start()
    {
        if(portrait){
            Screen.orientation = ScreenOrientation.Portrait;
        }else if(landscape){
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }

}
